/*
 * Drives the first-level menu: turning on one of its toggles stores the choice in
 * UIController.FirIndex, refills the second-level menu's entries from that choice's data and turns
 * on the first second-level entry. The ToggleGroup does not allow switching off, so one entry
 * always stays chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FirMenu : MonoBehaviour
{
    public Transform ChildMenu;
    [HideInInspector]
    public ToggleGroup Group;
    public Toggle[] Toggles;
    private Items dataItems;
    private IEnumerable<Toggle> actToggles;
    private int index;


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
            Toggles[i].onValueChanged.AddListener(ItemRespond);
            // Identify records the toggle's position, which is how ItemRespond maps the active
            // toggle back to a data index.
            Toggles[i].gameObject.AddComponent<Identify>().Index = i;
        }
    }

    public void ItemRespond(bool isOn)
    {
        // Events with isOn false are ignored; the group's active toggle is read instead of the
        // sender.
        if(isOn)
        {
            Group.allowSwitchOff = false;
            actToggles = Group.ActiveToggles();
            foreach(var tog in actToggles)
            {
                index = tog.GetComponent<Identify>().Index;
                SecMenu secMenu = ChildMenu.GetComponent<SecMenu>();
                //The class-value needing to shift the sprite
                UIController.Instance.FirIndex = index;
                // Reads the index field set just above, so it must follow that assignment.
                SpawnChildMenu();
                //Turn off the data of childmenu in BodyController
                secMenu.GetComponent<ToggleGroup>().SetAllTogglesOff();
                //以及默认开启的Toggle
                secMenu.Toggles[0].isOn = true;
                //Turn off the ArrowIcon' Stretch situation
                if(UIArrow.Instance.IsContractive)
                {
                    PlayAnim();
                }
            }

            // Turning on secMenu.Toggles[0] runs SecMenu.SecItemRespond, which plays the effect
            // first; this check then skips a second play over it.
            if(!AudioManager.Instance.EffectSource.isPlaying)
            {
                AudioManager.Instance.PlayAudioEffect("effect_button");
            }
        }        
    }

    public void SpawnChildMenu()
    {
        for(int i = 0; i < ChildMenu.childCount; i++)
        {
            var obj = ChildMenu.GetChild(i);
            
            FirItem firItem = dataItems.FirItems[index];

            // Example: with 5 child slots and 3 SecItems, slots 0 to 2 get that item's normal and
            // pressed sprites and are shown, and slots 3 and 4 are hidden.
            if(i < firItem.SecItems.Length)
            {
                var normalSprite = Resources.Load<Sprite>(firItem.SecItems[i].NormalSprite);
                var pressSprite = Resources.Load<Sprite>(firItem.SecItems[i].PressSprite);
                obj.Find("Background").GetComponent<Image>().sprite = normalSprite;
                obj.Find("Background/Checkmark").GetComponent<Image>().sprite = pressSprite;
                obj.gameObject.SetActive(true);
            }
            else
            {
                obj.gameObject.SetActive(false);
            }
        }
    }

    public void PlayAnim()
    {
        // Marks the arrow as extended before starting the stretch, so later clicks skip PlayAnim.
        UIArrow.Instance.IsContractive = false;

        UIController.Instance.Stretch("extend");

        UIArrow.Instance.ChangeSpriteTo("down");
    }
}
