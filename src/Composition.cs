/*
 * Data assets that other code loads from Resources: dye color sets, sprite lists and pose sprite
 * triples, each creatable from the editor's Assets menu through CreateAssetMenu.
 */
using UnityEngine;

[CreateAssetMenu]
public class ColorLump : ScriptableObject
{
    public string Id;
    public Color32 Basic;
    public Color32 Line;
    public Color32 Shade;
}

[CreateAssetMenu]
public class Composition : ScriptableObject
{
    public Sprite[] Sprites;
}

[CreateAssetMenu]
public class EyeColorLump : ScriptableObject
{
    public Color32 Base1;
    public Color32 Base2;
    public Color32 Subline1;
    public Color32 Subline2;
}

[CreateAssetMenu]
public class Pose : ScriptableObject
{
    public Sprite Base;
    public Sprite Line;
    public Sprite Subline;
}
