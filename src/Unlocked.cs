/*
 * Unlock state that Data saves as JSON: names unlocked by video, activity names and per-activity
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockedActivityItem
{
    public string Name;
    public int Count;
}

public class Unlocked
{
    /// <summary>
    /// The lists start empty, so a new instance has no null lists.
    /// </summary>
    public List<string> UnlockedVideoItemList = new List<string>();
    public List<string> UnlockedActivityList = new List<string>();
    public List<UnlockedActivityItem> UnlockedActivityItemList = new List<UnlockedActivityItem>();
}
