/*
 * Trash area that deletes the body or decoration released over it. Press handlers store the target
 * and pointer id here. Entering with that pointer clears a target that is not being held. Exiting
 * with a target that was held on entry but has since been released deletes it: bodies go through
 * BodyController and other objects are destroyed. Events from other pointers are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeleteTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public static DeleteTrigger Instance;

    public GameObject TargetObject;

    public GraphicRaycaster CanvasUI;

    public int BodyPointerId;

    private RectTransform trashImage;

    private bool hasTarget;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        trashImage = transform.Find("TrashImage") as RectTransform;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.pointerId != BodyPointerId)
        {
            return;
        }
        // 没有按住的目标只是划过垃圾桶,不会删除
        if (TargetObject != null && !TargetObject.GetComponent<InteractionController>().Locked)
        {
            TargetObject = null;
        }
        // The trash icon grows to 1.2 while the tracked pointer is over it and returns to 1 on
        // exit.
        trashImage.localScale = Vector3.one * 1.2f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerId != BodyPointerId)
        {
            return;
        }
        trashImage.localScale = Vector3.one;
        if (TargetObject == null || TargetObject.GetComponent<InteractionController>().Locked)
        {
            return;
        }
        // Body deletion goes through RemoveBody, which removes BodyController.Body, the transform
        // set on pointer down, and refuses the first body in the list.
        if (TargetObject.name.Contains("Body"))
        {
            AudioManager.Instance.PlayAudioEffect("effect_delete");
            BodyController.Instance.RemoveBody();
        }
        else
        {
            Destroy(TargetObject);
        }
        TargetObject = null;
    }

    public System.Collections.IEnumerator CheckTouch()
    {
        while (true)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
            }
            yield return null;
        }
    }

    private System.Collections.IEnumerator CheckUIObject(Vector2 pos)
    {
        // Raycasts the canvas at pos each frame until a hit's name contains the target's name,
        // then resets hasTarget for the next run.
        while (!hasTarget)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current)
            {
                pressPosition = pos,
                position = pos,
            };
            List<RaycastResult> results = new List<RaycastResult>();
            CanvasUI.Raycast(eventData, results);
            print(results.Count);
            foreach (var item in results)
            {
                print(item.gameObject.name);
                if (item.gameObject.name.Contains(TargetObject.name))
                {
                    hasTarget = true;
                    print("destory");
                    break;
                }
            }
            yield return null;
        }
        hasTarget = false;
    }
}
