/*
 * Builds a scrollable list of color swatches for the item chosen through UIController's FirIndex,
 * SecIndex and ThirIndex, and applies a picked swatch to the body through BodyController. OnEnable
 * reads the item data and calls Initialize, which spawns swatches from the ColorPath sprite list
 * and the ColorLump dye list and tags each with a LumpIdentify index; OnDisable destroys them
 * again. Turning a swatch on goes through LumpRespond or EyeLumpRespond to a sprite swap, a dye or
 * an eye dye. Video-locked swatches show a mask whose button plays a rewarded ad and unlocks the
 * item once the reward flag is seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class ColorBox : MonoBehaviour
{
    public Toggle[] Toggles;
    public GameObject LumpPrefab;

    public string dir;

    private Transform lumpContent;
    private Items dataItems;
    private ToggleGroup group;
    private IEnumerable<Toggle> actToggles;
    private ColorRes[] colorPath;
    private ColorRes[] colorLump;
    /// <summary>
    /// Number of ColorPath swatches placed before the ColorLump ones; ColorLump swatch indexes are
    /// shifted up by it when spawned and shifted back down when their data entry is looked up.
    /// </summary>
    private int offset;
    /// <summary>
    /// Name of the item the next rewarded ad unlocks; each mask click sets it to that mask's own
    /// item before the ad starts.
    /// </summary>
    private string beUnlockedName;

    void OnEnable()
    {
        dataItems = Data.Instance.DataItem;
        group = GetComponent<ToggleGroup>();
        Initialize();
    }

    void OnDisable()
    {
        // Destroys every spawned swatch so the next OnEnable rebuilds from the current indexes
        // instead of adding to the old list.
        for(int i = 0; i < lumpContent.childCount; i++)
        {
            Destroy(lumpContent.GetChild(i).gameObject);
        }
    }

    public void Initialize()
    {
        // Looked up relative to this object; every swatch is parented to this scroll view content.
        lumpContent = transform.Find("Scroll View/Viewport/Content");
        colorPath = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems[UIController.Instance.ThirIndex].ColorPath;
        colorLump = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ColorLump;
        
        //Spawn Color both ColorPath and ColorLump and add LumpId to alter color togethor with ColorPath.
        if(colorLump != null && colorPath != null)
        {
            // Example: 3 ColorPath entries get indexes 0 to 2 and 2 ColorLump entries get 3 and 4;
            // LumpRespond sends index 4 to DyeColor, which reads ColorLump[4 - 3], that is
            // ColorLump[1].
            offset = colorPath.Length;
            SpawnLumps(colorPath);
            SpawnLumps(colorLump, offset);
        }
        else if(colorPath != null)
        {
            SpawnLumps(colorPath);
        }
        else if(colorLump != null)
        {
            offset = 0;
            SpawnLumps(colorLump);
        }
    }
    
    public void SpawnLumps(ColorRes[] colors, int offset = 0)
    {
        print("spawn");
        for(int i = 0; i < colors.Length; i++)
        {    //Instantiate an LumpObject
            GameObject lump = Instantiate(LumpPrefab, lumpContent, false);
            //Check Unlock type, close the mask or do nothing.
            if(colors[i].UnlockType == EUnlockType.Video)
            {
                if(Data.Instance.JudgeItemIsLocked(colors[i].Name))
                {
                    beUnlockedName = colors[i].Name;
                    // A copy made on each pass, so every mask's listener keeps its own item name
                    // rather than whatever the field holds last.
                    string lockedName = colors[i].Name;
                    lump.transform.Find("LockedMask").gameObject.SetActive(true);
                    lump.transform.Find("LockedMask").GetComponent<Button>().onClick.AddListener(()=>{
                        beUnlockedName = lockedName;
                        OnAdBtnClick(lump.transform.Find("LockedMask").gameObject);
                    });
                }
            }
            //Mount the LumpIdentify compoennt to judge which lump is being operated.
            LumpIdentify li = lump.AddComponent<LumpIdentify>();
            // Index across both lists; LumpRespond compares it with colorPath.Length to choose
            // between a sprite swap and a dye.
            li.Index = i+offset;
            li.ColorPath = colors[i].Path;
            li.LumpType = dataItems.FirItems[UIController.Instance.FirIndex].Sprite;

            Toggle tog = lump.transform.Find("Toggle").GetComponent<Toggle>();
            tog.group = group;
            // Only the last path segment is used, as the icon file name inside the icon folder.
            string[] splitPath = colors[i].Path.Split('/');

            // The first-level item's Sprite string decides the icon folder and handler; these
            // three types always use the Hair&Clothes icons with LumpRespond.
            if(li.LumpType == "Clothes" || li.LumpType == "Hair" || li.LumpType == "Ornaments")
            {
                tog.transform.Find("Background").GetComponent<Image>().sprite = Resources.Load<Sprite>(
                                                    "ColorLumps/Hair&Clothes/Icons/" + splitPath[splitPath.Length-1]);
                tog.onValueChanged.AddListener(LumpRespond);
            }
            else
            {
                // Eye swatches are recognised by the second-level NormalSprite containing "eye",
                // and get Eye icons and EyeLumpRespond.
                if(dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].NormalSprite.Contains("eye"))
                {
                    tog.transform.Find("Background").GetComponent<Image>().sprite = Resources.Load<Sprite>(
                                                    "ColorLumps/Eye/Icons/" + splitPath[splitPath.Length-1]);
                    tog.onValueChanged.AddListener(EyeLumpRespond);
                }
                else
                {
                    tog.transform.Find("Background").GetComponent<Image>().sprite = Resources.Load<Sprite>(
                                                    "ColorLumps/Hair&Clothes/Icons/" + splitPath[splitPath.Length-1]);
                    tog.onValueChanged.AddListener(LumpRespond);
                }
            }
        }
    }

    public void LumpRespond(bool isOn)
    {
        if(isOn)
        {
                // Every swatch in the group shares this handler, so it reads the group's active
                // toggles rather than the sender; events with isOn false are ignored.
                actToggles = group.ActiveToggles();
                foreach(var toggle in actToggles)
                {
                    if(toggle.isOn)
                    {
                        if(colorLump != null && colorPath != null)
                        {
                            if(toggle.transform.parent.GetComponent<LumpIdentify>().Index < colorPath.Length)
                                ChangeColor(toggle);
                            else
                                DyeColor(toggle);
                        }
                        else if(colorLump != null)
                        {
                            DyeColor(toggle);
                        }
                        else if(colorPath != null)
                        {
                            ChangeColor(toggle);
                        }
                    }
                }
                AudioManager.Instance.PlayAudioEffect("effect_button");
        }
    }

    public void EyeLumpRespond(bool isOn)
    {
        if(isOn)
        {
            actToggles = group.ActiveToggles();
            foreach(var toggle in actToggles)
            {
                if(toggle.isOn)
                {
                    // Only ColorLump entries are dyed here; with no ColorLump list an eye swatch
                    // does nothing.
                    if(colorLump != null)
                    DyeEyeColor(toggle);
                }
            }
        }
    }

    /// <summary>
    /// Body colors are reset first, then the ColorPath entry at the swatch index is loaded with no
    /// offset, which matches ColorPath swatches being spawned first from index 0.
    /// </summary>
    private void ChangeColor(Toggle toggle)
    {
        //Reset the color on the body.
        BodyController.Instance.ResetColor();
        //Load the path of color lump and change color of the sprite.
        string path = dataItems
                    .FirItems[UIController.Instance.FirIndex]
                    .SecItems[UIController.Instance.SecIndex]
                    .ThirItems[UIController.Instance.ThirIndex]
                    .ColorPath[toggle.transform.parent.GetComponent<LumpIdentify>().Index].Path;
                            
        Sprite sprite = Resources.Load<Sprite>(path);
        BodyController.Instance.ChangeSprite(sprite);
    }

    private void DyeColor(Toggle toggle)
    {
        // Subtracts the offset field to map the swatch index back into ColorLump.
        string path = dataItems
                        .FirItems[UIController.Instance.FirIndex]
                        .SecItems[UIController.Instance.SecIndex]
                        .ColorLump[toggle.transform.parent.GetComponent<LumpIdentify>().Index-offset].Path;
        ColorLump lump = Resources.Load<ColorLump>(path);
        BodyController.Instance.Dye(lump);
    }

    private void DyeEyeColor(Toggle toggle)
    {
        string path = dataItems
                        .FirItems[UIController.Instance.FirIndex]
                        .SecItems[UIController.Instance.SecIndex]
                        .ColorLump[toggle.transform.parent.GetComponent<LumpIdentify>().Index-offset].Path;
        EyeColorLump lump = Resources.Load<EyeColorLump>(path);
        BodyController.Instance.DyeEye(lump, dir);
    }

    public void OnAdBtnClick(GameObject gameObj)
    {
        RewardBasedVideoAd rewardBasedVideo = AdManager.Instance.RewardBasedVideo;
        // When no ad is loaded nothing is shown and no unlock is polled for.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            StartCoroutine(CheckRewarded(gameObj));
        }
        
        // Runs whether or not an ad was shown, so each click asks for a new ad unless a request is
        // already in progress.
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
        // The flag is checked up to nine times: the ninth check raises timer to 9 and exits, after
        // eight waits of 0.1 seconds.
        while(true)
        {
            timer++;
            if(AdManager.Instance.RewardedEnd)
            {
                // Cleared before unlocking so a later poll, here or in SecMenu, does not unlock
                // again for the same reward.
                AdManager.Instance.RewardedEnd = false;
                // Unlocks whatever beUnlockedName holds when the flag is seen; the callback hides
                // the mask that was clicked.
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
