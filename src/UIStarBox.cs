/*
 * Runs a star rating panel: each star button reports its position to DisplayStar, which lights
 * that star and every one before it and enables the OK button. Confirming with more than three
 * stars opens the store page through an Android activity call and sets a PlayerPrefs flag; either
 * way the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarBox : MonoBehaviour
{
    public Button[] StarBtns;
    public Sprite NormalSprite;
    public Sprite HighlightSprite;
    public Button OKCommentBtn;
    public GameObject CommentPanel;
    public int highlightedStar;

    void OnEnable()
    {
        // OK stays disabled until a star is chosen; DisplayStar enables it.
        OKCommentBtn.interactable = false;
    }

    void OnDisable()
    {
        for(int i = 0; i < StarBtns.Length; i++)
        {
            // Every star goes back to the normal sprite so the panel reopens blank.
            StarBtns[i].GetComponent<Image>().sprite = NormalSprite;
        }
    }

    public void DisplayStar(int index)
    {
        //If it was the first time click the start, enable the OKBtn.
        if(!OKCommentBtn.interactable)
        {
            OKCommentBtn.interactable = true;
        }
        // Stores a 1-based count: clicking the third star, index 2, lights stars 0 to 2 and sets
        // 3.
        highlightedStar = index+1;
        for(int i = 0; i < StarBtns.Length; i++)
        {
            if(i <= index)
            {
                StarBtns[i].GetComponent<Image>().sprite = HighlightSprite;
            }
            else
            {
                StarBtns[i].GetComponent<Image>().sprite = NormalSprite;
            }
        }
    }

    public void OnOKCommentBtnClick()
    {
        //Prevent the comment panel be popup again
        if(highlightedStar > 3)
        {
            OpenGooglePlay();
            //Store to the playerpref
            PlayerPrefs.SetInt("PopupCommentPanel",0);
        }
        CommentPanel.SetActive(false);
    }

    public void OnLeaveCommentBtnClick()
    {
        OpenGooglePlay();
        CommentPanel.SetActive(false);
    }

    public void PopupCommentPanel()
    {
        
    }
    
    void OpenGooglePlay()
    {
        // Calls a Java method named openGooglePlay on Unity's current Android activity; the using
        // block disposes the class handle afterward.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("openGooglePlay");
        }
    }
}
