/*
 * Main game UI. It holds the menu indices that the menus share and the list of characters on stage
 * (up to five). It handles add, clear, edit, help and arrow buttons through DOTween animations.
 * Screenshots are rendered from the main camera, saved as PNG files and passed to the Android
 * activity; sharing later uses the saved file name. Closing the share panel may show the review
 * panel, based on saved counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using DG.Tweening;

public class UIController : MonoBehaviour
{
    public static UIController Instance;

    public GameObject SharePanel;
    public GameObject ShareBtnObj;
    public GameObject CancelBtnObj;
    public Transform CenterTran;
    public Physics2DRaycaster Raycaster;

    /// <summary>
    /// Filled from Character's children in Start; OnAddBtnClick keeps it at no more than five
    /// entries.
    /// </summary>
    public List<Transform> BodyList = new List<Transform>();

    public DOTweenAnimation GoodsFrameTween;
    public DOTweenAnimation MenuFrameTween;
    public DOTweenAnimation DownBtnsTween;
    public DOTweenAnimation ClearBtnTween;
    public DOTweenAnimation HelpBtnTween;
    public DOTweenAnimation CommentBtnTween;
    public FirMenu FirMenu;
    public SecMenu SecMenu;
    /// <summary>
    /// Written by the menus; ThirMenu uses these three indices to find the selected item's data.
    /// </summary>
    public int FirIndex;
    public int SecIndex;
    public int ThirIndex;
    public GameObject CommentPanel;
    public GameObject BodyPrefab;
    public Transform Character;

    private bool editSwitch;
    /// <summary>
    /// Set by CaptureCamera and read by ShareScreenshot, so sharing needs a screenshot to be taken
    /// first.
    /// </summary>
    private string fileName;
    /// <summary>
    /// Counts share-panel closes between review prompts; it is saved to and restored from
    /// PlayerPrefs.
    /// </summary>
    private int commentPanelCounter;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("CommentPanelCounter"))
        {
            commentPanelCounter = PlayerPrefs.GetInt("CommentPanelCounter");
        }
        
        for (int a = 0; a < Character.childCount; a++)
        {
            BodyList.Add(Character.GetChild(a));
        }
    }
    /// <summary>
    /// Flips editSwitch, playing the three button tweens forward to show them and backward to hide
    /// them.
    /// </summary>
    public void OnEditBtnClick()
    {
        if (editSwitch)
        {
            ClearBtnTween.DOPlayBackwards();
            HelpBtnTween.DOPlayBackwards();
            CommentBtnTween.DOPlayBackwards();
            editSwitch = false;
        }
        else
        {
            ClearBtnTween.DOPlayForward();
            HelpBtnTween.DOPlayForward();
            CommentBtnTween.DOPlayForward();
            editSwitch = true;
        }
        AudioManager.Instance.PlayAudioEffect("effect_button");
    }
    public void OnClearBodyBtnClick()
    {
        AudioManager.Instance.PlayAudioEffect("effect_button");

        Transform oldBody = BodyController.Instance.Body;

        // The new body copies position and sort order before the old one is destroyed, so its
        // place and stacking are unchanged.
        GameObject go = Instantiate(BodyPrefab, Character, false);
        go.transform.localPosition = oldBody.localPosition;
        go.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = BodyController.Instance.Body.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder;
        BodyList.Add(go.transform);
        // The old entry is swapped out of the list, so the character count stays the same.
        BodyList.Remove(oldBody);
        
        Destroy(BodyController.Instance.Body.gameObject);

        BodyController.Instance.Body = go.transform;
        DecorationController.Instance.ClearDecoration();
    }
    public void OnHelpBtnClick()
    {
        AudioManager.Instance.PlayAudioEffect("effect_button");
        Raycaster.enabled = false;
        BodyController.Instance.enabled = false;
    }
    public void OnCommentBtnClick()
    {
        CommentPanel.SetActive(true);
    }
    public void OnAddBtnClick()
    {
        // Adding stops at five characters.
        if (BodyList.Count >= 5)
        {
            return;
        }
        
        if (BodyList.Count > 0)
        {
            Transform lastBody = BodyList[BodyList.Count - 1];
            GameObject go = Instantiate(BodyPrefab, Character, false);

			// A new body is offset by 0.3 from the last one, towards the centre. A last body at x
			// 1.2 gives 0.9, and one at 0 gives 0.3.
			if (lastBody.localPosition.x > 1)
			{
				go.transform.localPosition = new Vector3(lastBody.localPosition.x - 0.3f, lastBody.localPosition.y, lastBody.localPosition.z);
			}
			else
			{
				go.transform.localPosition = new Vector3(lastBody.localPosition.x + 0.3f, lastBody.localPosition.y, lastBody.localPosition.z);
			}
            
			// The count before adding becomes the sort order, so with two bodies the new one gets
			// order 2 and draws on top.
			go.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = BodyList.Count;
			
            BodyList.Add(go.transform);

            BodyController.Instance.Body = go.transform;
        }
        else
        {
            GameObject go = Instantiate(BodyPrefab, Character, false);
            go.transform.localPosition = Vector3.zero;
			go.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 0;
			BodyList.Add(go.transform);
        }

        AudioManager.Instance.PlayAudioEffect("effect_add");
    }

    public void OnArrowBtnClick()
    {
        if (UIArrow.Instance.IsContractive)
        {
            // Switch-off is disallowed before extending, so each group keeps one toggle on; the
            // first toggles are chosen if none is on.
            FirMenu.Group.allowSwitchOff = false;
            SecMenu.Group.allowSwitchOff = false;
            UIArrow.Instance.IsContractive = false;
            Stretch("extend");

            if (!FirMenu.Group.AnyTogglesOn())
            {
                FirMenu.Toggles[0].isOn = true;
            }
            if (!SecMenu.Group.AnyTogglesOn())
            {
                SecMenu.Toggles[0].isOn = true;
            }
            
            UIArrow.Instance.ChangeSpriteTo("down");
        }
        else
        {
            // Switch-off must be allowed before the current toggles are turned off. Otherwise the
            // ToggleGroup would turn the last toggle back on.
            FirMenu.Group.allowSwitchOff = true;
            SecMenu.Group.allowSwitchOff = true;
            UIArrow.Instance.IsContractive = true;
            Stretch("shrink");
            FirMenu.Toggles[FirIndex].isOn = false;
            SecMenu.Toggles[SecIndex].isOn = false;

            UIArrow.Instance.ChangeSpriteTo("up");

            AudioManager.Instance.PlayAudioEffect("effect_button");
        }
    }

    public void OnCollectBtnClick()
    {
    }

    public void OnScreenshotBtnClick()
    {
        // The raycaster and BodyController stay off while the share panel is open;
        // OnCancelBtnClick turns them back on.
        Raycaster.enabled = false;
        BodyController.Instance.enabled = false;
        Texture2D sshot = CaptureCamera(Camera.main, Camera.main.pixelRect);
        Image image = SharePanel.transform.Find("ShareFrame/AvatarImage").GetComponent<Image>();
        // The last screenshot's sprite and texture are released before the new one takes their place.
        if (image.sprite != null)
        {
            Destroy(image.sprite.texture);
            Destroy(image.sprite);
        }
        Sprite sprite = Sprite.Create(sshot, new Rect(0, 0, sshot.width, sshot.height), new Vector2(0.5f, 0.5f), 100);
        image.sprite = sprite;
        SharePanel.SetActive(true);

        AudioManager.Instance.PlayAudioEffect("effect_kaca");
    }

    public void OnShareBtnClick()
    {
        StartCoroutine(ShareScreenshot());
        AudioManager.Instance.PlayAudioEffect("effect_button");
    }
    
    public void OnCancelBtnClick()
    {
        SharePanel.SetActive(false);
        Raycaster.enabled = true;
        BodyController.Instance.enabled = true;

        // The first close after a screenshot always shows the review panel; the FirstScreenshot
        // key stops it happening again.
        if (!PlayerPrefs.HasKey("FirstScreenshot"))
        {
            CommentPanel.SetActive(true);
            PlayerPrefs.SetInt("FirstScreenshot", 0);
        }

        if (PlayerPrefs.HasKey("PopupCommentPanel") && PlayerPrefs.GetInt("PopupCommentPanel") != 0)
        {
            // The counter wraps after 5 and the panel shows at 0, so it appears on every sixth
            // close. For example, 5 becomes 6, wraps to 0 and shows the panel.
            commentPanelCounter += 1;
            if (commentPanelCounter > 5)
            {
                commentPanelCounter = 0;
            }
            PlayerPrefs.SetInt("CommentPanelCounter", commentPanelCounter);
            if (commentPanelCounter == 0)
            {
                CommentPanel.SetActive(true);
            }
        }
        
        AudioManager.Instance.PlayAudioEffect("effect_button");
    }
   
    /// <summary>
    /// Strings other than "shrink" and "extend" do nothing.
    /// </summary>
    public void Stretch(string dir)
    {
        if (dir == "shrink")
        {
            GoodsFrameTween.DOPlayBackwards();
            MenuFrameTween.DOPlayBackwards();
            DownBtnsTween.DOPlayBackwards();
        }

        else if (dir == "extend")
        {
            GoodsFrameTween.DOPlayForward();
            MenuFrameTween.DOPlayForward();
            DownBtnsTween.DOPlayForward();
        }
    }

    Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // The camera draws into a texture the size of its pixel rect, then ReadPixels copies that
        // into a texture without alpha. The target texture and active render texture are cleared
        // before the temporary texture is destroyed.
        RenderTexture screenTexture = new RenderTexture((int)rect.width, (int)rect.height, 0);
        camera.targetTexture = screenTexture;
        camera.Render();
        RenderTexture.active = screenTexture;

        Texture2D shot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        shot.ReadPixels(rect, 0, 0);
        shot.Apply();

        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(screenTexture);

        byte[] bytes = shot.EncodeToPNG();  //Convert NTexture2D NTo PNG format
        System.DateTime now = System.DateTime.Now;
        fileName = string.Format("CuteGirl{0}{1}{2}{3}{4}{5}.png", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
        string destination;
        // On Android the file goes to persistentDataPath, the same folder that ShareScreenshot
        // reads from.
        if (Application.platform == RuntimePlatform.Android)
        {
            destination = Path.Combine(Application.persistentDataPath, fileName);
        }
        else
        {
            destination = Application.dataPath + "/" + fileName;
        }
        File.WriteAllBytes(destination, bytes);

        // Outside the editor, the saved path and file name are passed to the current Android
        // activity's copyToPhotoAlbum method.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call<bool>("copyToPhotoAlbum", new object[2] { destination, fileName });//调用Java代码中的copyToPhotoAlbum方法
            }
        }

        return shot;
    }

    IEnumerator ShareScreenshot()
    {
        yield return new WaitForEndOfFrame();
        // Waits until the end of the frame and then 0.3 seconds before handing the saved path to
        // the activity's shareImage method outside the editor.
        string destination = Path.Combine(Application.persistentDataPath, fileName);
        yield return new WaitForSeconds(0.3f);
        if (!Application.isEditor)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("shareImage", destination);//调用Java代码中的shareImage方法
            }
        }
    }

}
