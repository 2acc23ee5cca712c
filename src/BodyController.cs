/*
 * Edits the avatar body currently held in Body, which InteractionController sets to the last body
 * pressed. Each method with an optional slot falls back to FindPropsSlot, which maps
 * UIController's FirIndex and SecIndex onto the body's child hierarchy. Sprite, composition, pose,
 * eye and colour methods write straight into SpriteRenderers found by fixed child names. The
 * Recorder on each body keeps the skin ColorLump that the pose methods reuse for tinting. Pinch
 * and twist handlers scale and rotate the body while subscribed between pointer down and up, and
 * RemoveBody keeps UIController.BodyList and the sorting orders in step when a body is deleted.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;

using Debug = UnityEngine.Debug;

public class BodyController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last; the object survives scene loads, so other
    /// controllers reach it through this field.
    /// </summary>
    public static BodyController Instance;

    /// <summary>
    /// The body being edited; it is reassigned when a body is pressed or removed, and every Find in
    /// this class is relative to it.
    /// </summary>
    public Transform Body;

    /// <summary>
    /// Default lower and upper garment sprites that ResetSlot restores when an upper, lower, dress
    /// or pants part is reset.
    /// </summary>
    public Sprite InitalLower;

    public Sprite InitalUpper;

    /// <summary>
    /// Default skin sprites by position: 0 for Base, 1 for Line and 2 for Subline children under a
    /// Skin parent.
    /// </summary>
    public Sprite[] InitalSkin;

    private Transform poseTran;

    /// <summary>
    /// 当前穿的衣服部件，0: dress, 1: upper, 2: lower, 3: pants
    /// </summary>
    private readonly Transform[] garment = new Transform[4];

    /// <summary>
    /// Looks up the four clothes children again on every get and refills the same shared array, so
    /// the result tracks the current Body and any kept reference is overwritten by the next get.
    /// </summary>
    public Transform[] Garment
    {
        get
        {
            garment[0] = Body.Find("Clothes/Dress");
            garment[1] = Body.Find("Clothes/Upper");
            garment[2] = Body.Find("Clothes/Lower");
            garment[3] = Body.Find("Clothes/Pants");
            return garment;
        }
    }

    public Transform OuterTran
    {
        get
        {
            return Body.Find("Clothes/Outer");
        }
    }

    public Transform EyeTran
    {
        get
        {
            return Body.Find("Faces/Eye");
        }
    }

    /// <summary>
    /// Reads the skin colour stored on the current body's Recorder, which Dye updates when the Skin
    /// slot is dyed.
    /// </summary>
    public ColorLump CurrentLump
    {
        get
        {
            return Body.GetComponent<Recorder>().CurrentLump;
        }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Called on pointer down and undone on pointer up; each call adds another handler, so an
    /// unmatched subscribe would apply every gesture twice.
    /// </summary>
    public void SubscribeFingerEvent()
    {
        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
        EasyTouch.On_Twist += On_Twist;
    }

    public void UnsubscribeFingerEvent()
    {
        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
        EasyTouch.On_Twist -= On_Twist;
    }

    private void On_PinchIn(Gesture gesture)
    {
        // The step is frame time times pinch delta over 25: at 0.02 s and a delta of 50 the step
        // is 0.04. Shrinking stops once x would drop to 0.3 or below; only x is tested, y moves by
        // the same step and z is pinned to 1.
        var scale = Time.deltaTime * gesture.deltaPinch / 25f;
        var currentScale = Body.localScale;
        if ((currentScale.x - scale) > 0.3f)
        {
            Body.localScale = new Vector3(currentScale.x - scale, currentScale.y - scale, 1);
        }
    }

    private void On_PinchOut(Gesture gesture)
    {
        float scale = Time.deltaTime * gesture.deltaPinch / 25f;
        var currentScale = Body.localScale;
        // Growth is refused once x would reach 1, so pinching never scales a body to 1 or beyond.
        if ((currentScale.x + scale) < 1)
        {
            Body.localScale = new Vector3(currentScale.x + scale, currentScale.y + scale, 1);
        }
    }

    private void On_Twist(Gesture gesture)
    {
        // The twist angle is applied as a relative z rotation on each event, so rotations
        // accumulate.
        Body.Rotate(new Vector3(0, 0, gesture.twistAngle));
    }

    /// <summary>
    /// Shifts every body in the list, not only the current one, by 1.3 units per call; a dir of 1
    /// moves up and -1 moves down.
    /// </summary>
    public void MoveBody(int dir)
    {
        foreach (var item in UIController.Instance.BodyList)
        {
            item.localPosition += dir * Vector3.up * 1.3f;
        }
    }

    IEnumerator BodyMoveCoroutine(Transform body, int dir)
    {
        // Eases toward a target 1.3 units away: each frame covers 7.5 × deltaTime of the remaining
        // gap, and once within 0.4 units it snaps, so the last part of the move is a jump.
        Vector3 targetPos = body.localPosition + dir * Vector3.up * 1.3f;
        while (Mathf.Abs(targetPos.y - body.localPosition.y) > 0.4f)
        {
            body.localPosition = Vector3.Lerp(body.localPosition, targetPos, Time.deltaTime * 7.5f);
            yield return null;
        }
        body.localPosition = targetPos;
    }

    public void RemoveBody()
    {
        var bodyList = UIController.Instance.BodyList;
        var index = bodyList.IndexOf(Body);
        // An index of 0 is the first body and -1 means Body is not listed; both leave the list
        // unchanged, so the first body is never removed here.
        if (index <= 0)
        {
            return;
        }
        bodyList.Remove(Body);
        // Bodies above the removed one each drop one sorting order, keeping order equal to list
        // position; removing index 1 from orders 0, 1, 2 leaves 0, 1.
        for (int i = index; i < bodyList.Count; i++)
        {
            bodyList[i].GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder -= 1;
        }
        UnityEngine.Object.Destroy(Body.gameObject);
        // 这里不能减减 
        Body = bodyList[bodyList.Count - 1];
    }

    /// <summary>
    /// 不是jun1 的除外
    /// </summary>
    public void ChangeSprite(Sprite spr, Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Sets only the slot's own renderer; its children keep their sprites.
        slot.GetComponent<SpriteRenderer>().sprite = spr;
    }

    /// <summary>
    /// 只对jun1 而言
    /// </summary>
    public void ChangeComposition(Composition composition, Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Children are filled by position; any beyond the composition's sprite count get a new
        // blank Sprite, clearing leftovers from a longer earlier composition.
        for (int i = 0; i < slot.childCount; i++)
        {
            if (i < composition.Sprites.Length)
            {
                slot.GetChild(i).GetComponent<SpriteRenderer>().sprite = composition.Sprites[i];
            }
            else
            {
                slot.GetChild(i).GetComponent<SpriteRenderer>().sprite = new Sprite();
            }
        }
    }

    public void ChangeEyeComposition(Composition composition, string dir, Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // dir names a child of the slot, such as LeftEye or RightEye; each of its child indices is
        // read from the composition, so the composition needs at least as many sprites as that
        // child has children.
        var eye = slot.Find(dir);
        for (int i = 0; i < eye.childCount; i++)
        {
            eye.GetChild(i).GetComponent<SpriteRenderer>().sprite = composition.Sprites[i];
        }
    }

    public void ChangePose(Sprite poseBase, Sprite poseLine, Sprite poseSubline, Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        var ba = slot.Find("Pose/Base").GetComponent<SpriteRenderer>();
        var li = slot.Find("Pose/Line").GetComponent<SpriteRenderer>();
        var sub = slot.Find("Pose/Subline").GetComponent<SpriteRenderer>();
        // The selected third-level item is taken from the three UI indices; a PosePath containing
        // Outer moves all three pose layers onto the Arm sorting layer, otherwise they stay on
        // Skin.
        var thirItem = Data.Instance.DataItem.FirItems[UIController.Instance.FirIndex]
            .SecItems[UIController.Instance.SecIndex].ThirItems[UIController.Instance.ThirIndex];
        ba.sortingLayerName = "Skin";
        li.sortingLayerName = "Skin";
        sub.sortingLayerName = "Skin";
        if (thirItem.PosePath != null && thirItem.PosePath.Contains("Outer"))
        {
            ba.sortingLayerName = "Arm";
            li.sortingLayerName = "Arm";
            sub.sortingLayerName = "Arm";
        }
        ba.sprite = poseBase;
        li.sprite = poseLine;
        sub.sprite = poseSubline;
        // Base and Subline take the current skin colours so the pose matches the body; Line keeps
        // its existing colour.
        ba.color = CurrentLump.Basic;
        sub.color = CurrentLump.Line;
    }

    public void ClearSlot(Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Clears only the slot's own sprite; its children keep theirs.
        slot.GetComponent<SpriteRenderer>().sprite = null;
    }
    /// <summary>
    /// 套装身体部分的部件
    /// </summary>
    public void ResetSlot(Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Covers the slot's own renderer and all descendants. Names are tested in this order, so
        // Upper, Lower, Dress and Pants matches take priority over the Skin-parent check.
        var sprites = slot.GetComponentsInChildren<SpriteRenderer>();
        if (sprites != null)
        {
            foreach (var item in sprites)
            {
                if (item.gameObject.name.Contains("Upper"))
                {
                    item.sprite = InitalUpper;
                }
                else if (item.gameObject.name.Contains("Lower"))
                {
                    item.sprite = InitalLower;
                }
                else if (item.gameObject.name.Contains("Dress"))
                {
                    // Removing a dress restores the default upper and lower garments so the body
                    // is not left bare, then blanks the dress sprite.
                    Garment[1].GetComponent<SpriteRenderer>().sprite = InitalUpper;
                    Garment[2].GetComponent<SpriteRenderer>().sprite = InitalLower;
                    item.sprite = new Sprite();
                }
                else if (item.gameObject.name.Contains("Pants"))
                {
                    item.sprite = new Sprite();
                    // Removing pants restores the default lower garment.
                    Garment[2].GetComponent<SpriteRenderer>().sprite = InitalLower;
                }
                // 如果选的是裤子, 里面的skin就需要重置, Lower初始要换成长袜
                else if (item.transform.parent.name.Contains("Skin"))
                {
                    // Contains is case-sensitive, so a Subline name does not match Line and
                    // reaches its own branch.
                    if (item.gameObject.name.Contains("Base"))
                    {
                        item.sprite = InitalSkin[0];
                    }
                    else if (item.gameObject.name.Contains("Line"))
                    {
                        item.sprite = InitalSkin[1];
                    }
                    else if (item.gameObject.name.Contains("Subline"))
                    {
                        item.sprite = InitalSkin[2];
                    }
                }
                else
                {
                    item.sprite = new Sprite();
                }

                // Colour reset: Base and Subline go back to white, Line turns white under an Eye
                // parent and black elsewhere, and other renderers keep their colour.
                if (item.gameObject.name.Contains("Base") || item.gameObject.name.Contains("Subline"))
                {
                    item.color = new Color32(255, 255, 255, 255);
                }
                // 上颜色有细分,看上面部位
                else if (item.gameObject.name.Contains("Line") && item.transform.parent.name.Contains("Eye"))
                {
                    item.color = new Color32(255, 255, 255, 255);
                }
                else if (item.gameObject.name.Contains("Line"))
                {
                    item.color = new Color32(0, 0, 0, 255);
                }
            }
        }
    }

    /// <summary>
    /// Puts the normal pose from Resources onto the outer pose layers, always on the Skin sorting
    /// layer, and retints Base and Subline from the current skin colour.
    /// </summary>
    public void ResetPose()
    {
        var normalPose = Resources.Load<Pose>("Pose/Normal");
        var ba = OuterTran.Find("Pose/Base").GetComponent<SpriteRenderer>();
        var li = OuterTran.Find("Pose/Line").GetComponent<SpriteRenderer>();
        var sub = OuterTran.Find("Pose/Subline").GetComponent<SpriteRenderer>();
        ba.sortingLayerName = "Skin";
        li.sortingLayerName = "Skin";
        sub.sortingLayerName = "Skin";
        ba.sprite = normalPose.Base;
        li.sprite = normalPose.Line;
        sub.sprite = normalPose.Subline;
        ba.color = CurrentLump.Basic;
        sub.color = CurrentLump.Line;
    }

    /// <summary>
    /// Differs from ResetPose by choosing the sorting layer from the selected item's PosePath and
    /// leaving the pose colours unchanged.
    /// </summary>
    public void ResetInitalPose()
    {
        var outer = OuterTran;
        var normalPose = Resources.Load<Pose>("Pose/Normal");
        var ba = outer.Find("Pose/Base").GetComponent<SpriteRenderer>();
        var li = outer.Find("Pose/Line").GetComponent<SpriteRenderer>();
        var sub = outer.Find("Pose/Subline").GetComponent<SpriteRenderer>();
        var thirItem = Data.Instance.DataItem.FirItems[UIController.Instance.FirIndex]
            .SecItems[UIController.Instance.SecIndex].ThirItems[UIController.Instance.ThirIndex];
        ba.sortingLayerName = "Skin";
        li.sortingLayerName = "Skin";
        sub.sortingLayerName = "Skin";
        if (thirItem.PosePath != null && thirItem.PosePath.Contains("Outer"))
        {
            ba.sortingLayerName = "Arm";
            li.sortingLayerName = "Arm";
            sub.sortingLayerName = "Arm";
        }
        ba.sprite = normalPose.Base;
        li.sprite = normalPose.Line;
        sub.sprite = normalPose.Subline;
    }

    /// <summary>
    /// 要是有一些组件单色, 你就需要处理一下
    /// </summary>
    public void ResetColor(Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Both colours are fully transparent black, so Base and Subline vanish rather than turn
        // white; a missing child makes Find return null, which tests false and skips it.
        ColorLump lump = ScriptableObject.CreateInstance<ColorLump>();
        lump.Basic = new Color32(0, 0, 0, 0);
        lump.Line = new Color32(0, 0, 0, 0);
        if (slot.Find("Base"))
        {
            slot.Find("Base").GetComponent<SpriteRenderer>().color = lump.Basic;
        }
        if (slot.Find("Subline"))
        {
            slot.Find("Subline").GetComponent<SpriteRenderer>().color = lump.Line;
        }
    }

    public void ResetEye()
    {
        // Default eyes come from a fixed data entry: first category, third subcategory, first
        // item. Its Composition and Composition1 paths give the left and right eye, and the
        // subcategory's first colour resource gives the tint.
        var secItem = Data.Instance.DataItem.FirItems[0].SecItems[2];
        var thirItem = Data.Instance.DataItem.FirItems[0].SecItems[2].ThirItems[0];
        var leftPath = thirItem.Composition;
        var rightPath = thirItem.Composition1;
        var colorRes = secItem.ColorLump;
        var leftComp = Resources.Load<Composition>(leftPath);
        var rightComp = Resources.Load<Composition>(rightPath);
        var eyeLump = Resources.Load<EyeColorLump>(colorRes[0].Path);
        var emptyComp = ScriptableObject.CreateInstance<Composition>();
        emptyComp.Sprites = new[] { new Sprite(), new Sprite() };
        //　清空
        ChangeComposition(emptyComp, EyeTran);
        ChangeEyeComposition(leftComp, "LeftEye", EyeTran);
        ChangeEyeComposition(rightComp, "RightEye", EyeTran);
        DyeEye(eyeLump, "LeftEye", EyeTran);
        DyeEye(eyeLump, "RightEye", EyeTran);
    }

    public void Dye(ColorLump lump, Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Dyeing the Skin slot also records the lump on the Recorder, so later pose changes read
        // the same colours through CurrentLump.
        if (slot.name == "Skin")
        {
            Body.GetComponent<Recorder>().CurrentLump = lump;
        }
        // The slot must have Base and Subline children; the Line child is not tinted.
        slot.Find("Base").GetComponent<SpriteRenderer>().color = lump.Basic;
        slot.Find("Subline").GetComponent<SpriteRenderer>().color = lump.Line;
        // Skin 上色要处理pose
        if (slot.name == "Skin")
        {
            Body.Find("Clothes/Outer/Pose/Base").GetComponent<SpriteRenderer>().color = lump.Basic;
            Body.Find("Clothes/Outer/Pose/Subline").GetComponent<SpriteRenderer>().color = lump.Line;
        }
        // 如果Skin变单色音洋就不能要Bangs 和 other
        else if (slot.name == "Bangs" || slot.name == "Other")
        {
            slot.GetComponent<SpriteRenderer>().sprite = new Sprite();
        }
    }

    public void DyeEye(EyeColorLump lump, string dir, Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Each eye side needs Base1, Base2, Subline1 and Subline2 children, tinted from the
        // matching fields of the eye colour lump.
        slot.Find(dir + "/Base1").GetComponent<SpriteRenderer>().color = lump.Base1;
        slot.Find(dir + "/Base2").GetComponent<SpriteRenderer>().color = lump.Base2;
        slot.Find(dir + "/Subline1").GetComponent<SpriteRenderer>().color = lump.Subline1;
        slot.Find(dir + "/Subline2").GetComponent<SpriteRenderer>().color = lump.Subline2;
    }

    private Transform FindPropsSlot()
    {
        // Maps the UI selection onto the body by position: FirIndex picks a child of Body and
        // SecIndex a child of that child, so indices 1 and 2 give Body child 1, then its child 2.
        return Body.GetChild(UIController.Instance.FirIndex).GetChild(UIController.Instance.SecIndex);
    }
}
