/*
 * Serialisable models for a saved avatar template: one eye entry with separate left and right
 * paths and colours, plus a list of units, each with a resource path, type and colour.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using LitJson;


public class Template
{
    public EyeModel Eye;

    /// <summary>
    /// Starts empty rather than null on a new instance.
    /// </summary>
    public List<UnitModel> UnitList = new List<UnitModel>();
}

public class UnitModel
{
    public string Id;

    public string Category;

    public bool Locked;

    public string ResPath;

    public string ResType;

    public string Color;

    public string ColorType;
}

public class EyeModel
{
    public string Id;

    public string Category;

    public bool Locked;

    public string LeftEyePath;

    public string RightEyePath;

    public string ResType;

    public string LeftColor;

    public string RightColor;
}
