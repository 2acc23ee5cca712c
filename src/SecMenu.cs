/*
 * Drives the second-level menu: turning on one of its toggles sets UIController.SecIndex, decides
 * whether the third-level group may be switched off, and rebuilds the third-level entries under
 * ChildMenu one frame later. Non-background decoration items become buttons calling
 * ThirMenu.ThirItemBtnRespond; all others become toggles in ChildMenu's group wired to
 * ThirMenu.ThirItemToggleRespond. A saved Recorder index for the current first- and second-level
 * pair is then restored by turning its toggle on. Video-locked entries get a mask that plays a
 * rewarded ad and unlocks the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GoogleMobileAds.Api;

public class SecMenu : MonoBehaviour
{
    public Toggle[] Toggles;
    public Transform ChildMenu;
    public GameObject ThirItemBtn;
    public GameObject ThirItemToggle;
    [HideInInspector]
    public ToggleGroup Group;
    private Items dataItems;
    private IEnumerable<Toggle> actToggles;
    private int index;
    private string beUnlockedName;

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        dataItems = Data.Instance.DataItem;
        Group = GetComponent<ToggleGroup>();
        Group.allowSwitchOff = false;
        for(int i = 0; i < Toggles.Length; i++)
        {
            Toggles[i].onValueChanged.AddListener(SecItemRespond);
            Toggles[i].gameObject.AddComponent<Identify>().Index = i;
        }
    }

    public void SecItemRespond(bool isOn)
    {
        if(isOn)
        {
            actToggles = Group.ActiveToggles();
            foreach(var tog in actToggles)
            {
                index = tog.GetComponent<Identify>().Index;
                UIController.Instance.SecIndex = index;
                //If these sprite shouldbe two-side or painted, remain one.
                string currentSprite = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite;
                // Items whose normal sprite name contains one of these words keep one third-level
                // choice always on; others may be switched off entirely.
                if(currentSprite.Contains("skin") || currentSprite.Contains("eye") || currentSprite.Contains("mouth")
                || currentSprite.Contains("brow") || currentSprite.Contains("bangs"))
                {
                    ChildMenu.GetComponent<ToggleGroup>().allowSwitchOff = false;
                }
                else
                {
                    ChildMenu.GetComponent<ToggleGroup>().allowSwitchOff = true;
                }
                SpawnChildMenu();
            }

            if(!AudioManager.Instance.EffectSource.isPlaying)
            {
                AudioManager.Instance.PlayAudioEffect("effect_button");
            }
        }
    }

    public void SpawnChildMenu()
    {
        // Unity's Destroy takes effect at the end of the frame, so old entries still exist until
        // the coroutine resumes.
        for(int i = 0; i < ChildMenu.childCount; i++)
        {
            Destroy(ChildMenu.GetChild(i).gameObject);
        }

        StartCoroutine(SpawnLingeringly());
    }

    IEnumerator SpawnLingeringly()
    {
       //Waitforframes to load the FirMenu attributes
        yield return null;

        // Uses the index field, which SecItemRespond also copied into UIController.SecIndex, so
        // both lookups below address the same item.
        SecItem secItem = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index];
        var thirMenu = ChildMenu.GetComponent<ThirMenu>();

        // Decoration items other than backgrounds get plain buttons, with no toggle group or
        // on/off state.
        if(dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Decorations" && 
        !dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite.Contains("background"))
        {
            var thirItems = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems;
            for(int i = 0; i < dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems.Length; i++)
            {   //Instantiate a btn instead of toggle
                var thirItem = Instantiate(ThirItemBtn, ChildMenu, false);
                //Check Unlock type, close the mask or do nothing.
                if(thirItems[i].UnlockType == EUnlockType.Video)
                {
                    if(Data.Instance.JudgeItemIsLocked(thirItems[i].Name))
                    {
                        beUnlockedName = thirItems[i].Name;
                        // A copy made on each pass so every mask's listener unlocks its own item.
                        string lockedName = thirItems[i].Name;
                        thirItem.transform.Find("LockedMask").gameObject.SetActive(true);
                        thirItem.transform.Find("LockedMask").GetComponent<Button>().onClick.AddListener(()=>{
                            beUnlockedName = lockedName;
                            OnAdBtnClick(thirItem.transform.Find("LockedMask").gameObject);
                        });
                    }
                }
                //Iniatiate the IconSprite
                thirItem.transform.Find("Button").GetComponent<Image>().sprite = Resources.Load<Sprite>(secItem.ThirItems[i].IconSprite);
                //Add identifier
                thirItem.AddComponent<Identify>().Index = i;
                //Btn call its own function.
                thirItem.transform.Find("Button").GetComponent<Button>().onClick.AddListener(()=>{
                    // thirItem is declared inside the loop, so each listener passes its own entry,
                    // whose Identify index is i.
                    thirMenu.ThirItemBtnRespond(thirItem);
                });
            }
        }
        else
        {
            var thirItems = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems;
            for(int i = 0; i < thirItems.Length; i++)
            {
                var thirItem = Instantiate(ThirItemToggle, ChildMenu, false);
                var togObj = thirItem.transform.Find("Toggle");
                //Check Unlock type, close the mask or do nothing.
                if(thirItems[i].UnlockType == EUnlockType.Video)
                {
                    if(Data.Instance.JudgeItemIsLocked(thirItems[i].Name))
                    {
                        beUnlockedName = thirItems[i].Name;
                        string lockedName = thirItems[i].Name;
                        thirItem.transform.Find("LockedMask").gameObject.SetActive(true);
                        thirItem.transform.Find("LockedMask").GetComponent<Button>().onClick.AddListener(()=>{
                            beUnlockedName = lockedName;
                            OnAdBtnClick(thirItem.transform.Find("LockedMask").gameObject);
                        });
                    }
                }
                thirItem.transform.Find("Toggle/Background").GetComponent<Image>().sprite = Resources.Load<Sprite>(secItem.ThirItems[i].IconSprite);
                togObj.GetComponent<Toggle>().group = ChildMenu.GetComponent<ToggleGroup>();
                togObj.GetComponent<Toggle>().onValueChanged.AddListener(thirMenu.ThirItemToggleRespond);
                // Here Identify sits on the Toggle child, while the button branch puts it on the
                // entry root.
                togObj.gameObject.AddComponent<Identify>().Index = i;
            }
            //Initialize thirMenu, and should be Initialize in SpawnLingingly.
            thirMenu.Initialize();
        }

        // String concatenation runs left to right, so both ints are appended as digits: FirIndex 1
        // and index 0 give "10", not 1, matching the keys Recorder seeds.
        string category = string.Empty + UIController.Instance.FirIndex + index;
        int thirIndex;
        // With no record nothing is preselected.
        if(BodyController.Instance.Body.GetComponent<Recorder>().TryGetRecord(category, out thirIndex))
        {
            var togs = ChildMenu.GetComponent<ThirMenu>().ToggleList;
            // Setting isOn raises the toggle's listener at once, so IsSimulative is true only
            // during that call and is cleared afterward on both paths.
            ChildMenu.GetComponent<ThirMenu>().IsSimulative = true;
            UIController.Instance.ThirIndex = thirIndex;
            togs[thirIndex].isOn = true;
        }
        ChildMenu.GetComponent<ThirMenu>().IsSimulative = false;
    }

    public void OnAdBtnClick(GameObject gameObj)
    {
        RewardBasedVideoAd rewardBasedVideo = AdManager.Instance.RewardBasedVideo;
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            // The reward flag is polled only when an ad was actually shown.
            StartCoroutine(CheckRewarded(gameObj));
        }
        
        // Runs whether or not an ad was shown, so each click asks for a new ad unless one is
        // already being requested.
        if(!AdManager.Instance.IsRequesting)
        {
            print("Click to request ad.");
            AdManager.Instance.RequestRewardBasedVideo();
        }
    }

    IEnumerator CheckRewarded(GameObject gameObj)
    {
        //End while loop in 0.8 seconds.
        int timer = 0;
        while(true)
        {
            timer++;
            if(AdManager.Instance.RewardedEnd)
            {
                // Cleared before unlocking so a later poll, here or in ColorBox, does not unlock
                // again for the same reward.
                AdManager.Instance.RewardedEnd = false;
                Data.Instance.UnlockItem(beUnlockedName, () => {gameObj.SetActive(false);});
                break;
            }

            if(timer > 8)
            {
                break;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
