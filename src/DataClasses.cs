/*
 * Plain classes that LitJson fills from the item JSON: Items holds FirItems, each FirItem holds
 * its SecItems and each SecItem holds its ThirItems, and these are indexed by UIController's
 * FirIndex, SecIndex and ThirIndex.
 */
#region ColorRes
public class ColorRes
{
    public string Name;

    public string Path;

    public EUnlockType UnlockType;

    public int UnlockValue;

    public bool IsLocked;
}
#endregion

#region ThirItem
/// <summary>
/// 记录每一个item的组件信息
/// </summary>
public class ThirItem
{
    public string Name { get; set; }

    public string IconSprite { get; set; }

    public string PropsSprite { get; set; }

    public string[] PartSprite { get; set; }

    public ColorRes[] ColorPath { get; set; }

    public string LumpPath { get; set; }

    /// <summary>
    /// The pose methods in BodyController check this for the text Outer to choose the Arm sorting
    /// layer.
    /// </summary>
    public string PosePath { get; set; }

    /// <summary>
    /// Resources paths loaded as Composition; ResetEye uses Composition for the left eye and
    /// Composition1 for the right eye.
    /// </summary>
    public string Composition { get; set; }

    public string Composition1 { get; set; }

    public bool SingleColor { get; set; }

    public EUnlockType UnlockType;

    public int UnlockValue;
}
#endregion

#region SecItem
public class SecItem
{
    public string NormalSprite { get; set; }

    public string PressSprite { get; set; }

    /// <summary>
    /// ResetEye loads the Path of entry 0 as an EyeColorLump.
    /// </summary>
    public ColorRes[] ColorLump { get; set; }

    public string UlockType { get; set; }

    public ThirItem[] ThirItems { get; set; }
}
#endregion

#region FirItem
public class FirItem
{
    public string Sprite { get; set; }

    public SecItem[] SecItems { get; set; }
}
#endregion

#region Items
public class Items
{
    public FirItem[] FirItems { get; set; }
}
#endregion

#region EUnlockType
/// <summary>
/// 解锁方式，0为免费
/// </summary>
public enum EUnlockType
{
    None,

    Video
}
#endregion
