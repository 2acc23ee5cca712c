/*
 * Drives the paged help guide. A saved key decides at start whether the guide is shown or hidden.
 * Arrow clicks slide the panel one screen width per page. Closing the guide re-enables the
 * raycaster and BodyController and resets the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HelpInfo : MonoBehaviour
{
    public GameObject GuidePanel;
    public Button EndGuideBtn;
    public Button LeftArrowBtn;
    public Button RightArrowBtn;
    public Physics2DRaycaster Raycaster;

    private Vector3 initialPos;
    private float offset = 720f; //偏移值
    private float speed = 8f; //移动速度
    private float accuracy = 3f; //移动精确度
    private int page = 4; //代表面板的页面 0代表"第一页" 4代表"第五页"

    void Start()
    {
		initialPos = transform.position;
        // Page width follows the screen width, replacing the 720 default.
        offset = Screen.width;
        // The presence of NextRun means the guide was seen before, so the guide closes at once. On
        // the first run, the key is written, BodyController is paused and PopupCommentPanel is set
        // so that UIController may later show the review panel.
        if (PlayerPrefs.HasKey("NextRun"))
        {
            Raycaster.enabled = true;
            BodyController.Instance.enabled = true;
            PlayerPrefs.SetInt("NextRun", 1);
            transform.position = initialPos;
            page = 4;
            
            GuidePanel.SetActive(false);
        }
        else
        {
            BodyController.Instance.enabled = false;
            PlayerPrefs.SetInt("NextRun", 0);
            PlayerPrefs.SetInt("PopupCommentPanel", 1);
        }
    }

    public void OnDirArrowBtnClick(int dir)
    {
        // The page number is bounded to 0–4 before moving. Both arrows stay disabled until the
        // slide ends, which stops overlapping slides.
        if (dir > 0)
        {
            if (page < 4)
            {
                page++;
                RightArrowBtn.interactable = false;
                LeftArrowBtn.interactable = false;
                StartCoroutine(MoveCoroutine(dir));
            }
        }
        else
        {
            if (page > 0)
            {
                page--;
                RightArrowBtn.interactable = false;
                LeftArrowBtn.interactable = false;
                StartCoroutine(MoveCoroutine(dir));
            }
        }
    }

    public IEnumerator MoveCoroutine(int dir)
    {
        Vector3 targetPos = transform.position + dir *Vector3.right * offset;
        // Moves a deltaTime × 8 share of the remaining distance each frame. With a 1080-pixel
        // width at 60 frames per second, the first step is about 144 pixels. It snaps to the
        // target once within 3 units.
        while (Mathf.Abs(targetPos.x - transform.position.x) > accuracy)
        {
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
            yield return null;
        }
        transform.position = targetPos;
        RightArrowBtn.interactable = true;
        LeftArrowBtn.interactable = true;
    }
    
    public void OnEndGuideBtnClick()
    {
        Raycaster.enabled = true;
        BodyController.Instance.enabled = true;
        // Restores the start position and page 4, so the guide opens from its first state if shown
        // again.
        transform.position = initialPos;
        page = 4;
        GuidePanel.SetActive(false);

        AudioManager.Instance.PlayAudioEffect("effect_button");
    }
}
