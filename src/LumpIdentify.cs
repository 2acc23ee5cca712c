/*
 * Holds an index, a type string and colour and lump paths on an object for other components to
 * read.
 */
using System;
using UnityEngine;

public class LumpIdentify : MonoBehaviour
{
    
    public int Index;

    public string LumpType;

    public string ColorPath;

    public string LumpPath;
}
