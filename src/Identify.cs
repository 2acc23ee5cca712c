/*
 * Holds an index on a spawned object for other components to read.
 */
using System;
using UnityEngine;

public class Identify : MonoBehaviour
{
    /// <summary>
    /// 动态生成物体所点击的UI元素的的索引，涉及到多个方法
    /// </summary>
    public int Index;
}
