/*
 * Applies a Template to a body hierarchy by resolving each entry's Category to a child of Body and
 * handing assets loaded from Resources to BodyController. LoadTemplate applies every unit first
 * and the eye last. Each unit can set a resource and then a color; the color step runs second, so
 * it acts on what the resource step just applied.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class Decorator
{
    public Transform Body;
    public Decorator(Transform body)
    {
        Body = body;
    }

    public void LoadTemplate(Template template)
    {
        foreach(var unit in template.UnitList)
        {
            LoadUnit(unit);    
        }

        LoadEye(template.Eye);
    }

    public void LoadUnit(UnitModel unit)
    {
        // Body.Find takes a child name or slash path under Body; the found transform is the target
        // of every change in this method.
        var category = Body.Find(unit.Category);

        // A ResType other than these four applies no resource, though the unit can still get a
        // color below.
        switch(unit.ResType)
        {
            case "Sprite":
                Sprite sprite = Resources.Load<Sprite>(unit.ResPath);
                BodyController.Instance.ChangeSprite(sprite, category);
            break;
            case "ColorLump":
                var colorLump = Resources.Load<ColorLump>(unit.ResPath);
                BodyController.Instance.Dye(colorLump, category);
            break;
            case "Composition":
                var comp = Resources.Load<Composition>(unit.ResPath);
                BodyController.Instance.ChangeComposition(comp, category);
            break;
            case "Pose":
                var pose = Resources.Load<Pose>(unit.ResPath);
                BodyController.Instance.ChangePose(pose.Base, pose.Line, pose.Subline, category);
            break;
        }

        // A ColorType of Sprite or ColorLump loads unit.Color as that asset type; any other value
        // leaves the unit as the first switch set it.
        switch(unit.ColorType)
        {
            case "Sprite":
                Sprite sprite = Resources.Load<Sprite>(unit.Color);
                BodyController.Instance.ChangeSprite(sprite, category);
            break;
            case "ColorLump":
                var lump = Resources.Load<ColorLump>(unit.Color);
                BodyController.Instance.Dye(lump, category);
            break;
            default:
            break;
        }
    }

    public void LoadEye(EyeModel eye)
    {
        var category = Body.Find(eye.Category);
        if(eye.ResType == "Composition")
        {
            // The eye category is first given a composition of two blank sprites, and only then
            // are the left and right compositions and dyes applied by side name.
            Composition emptyComp = ScriptableObject.CreateInstance<Composition>();
            emptyComp.Sprites = new Sprite[2]{new Sprite(),new Sprite()};
            BodyController.Instance.ChangeComposition(emptyComp, category);
            var compLeft = Resources.Load<Composition>(eye.LeftEyePath);
            var compRight = Resources.Load<Composition>(eye.RightEyePath);
            var eyeColorLumpLeft = Resources.Load<EyeColorLump>(eye.LeftColor);
            var eyeColorLumpRight = Resources.Load<EyeColorLump>(eye.RightColor);
            BodyController.Instance.ChangeEyeComposition(compLeft, "LeftEye", category);
            BodyController.Instance.ChangeEyeComposition(compRight, "RightEye", category);
            BodyController.Instance.DyeEye(eyeColorLumpLeft, "LeftEye", category);
            BodyController.Instance.DyeEye(eyeColorLumpRight, "RightEye", category);
        }
        else
        {
            // Non-composition eyes load both sprites and pass left then right to ChangeSprite on
            // the same category transform.
            var spriteLeft = Resources.Load<Sprite>(eye.LeftEyePath);
            var spriteRight = Resources.Load<Sprite>(eye.RightEyePath);
            BodyController.Instance.ChangeSprite(spriteLeft, category);
            BodyController.Instance.ChangeSprite(spriteRight, category);
        }
    }
}
