/*
 * Keeps, per category key, which third-level index was last selected, plus the applied skin
 * ColorLump. Keys are strings such as "10" built in SecMenu from two menu indexes; Start seeds
 * four keys with index 0 and loads a default lump.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Recorder : MonoBehaviour
{
    public ColorLump CurrentLump;
    public Dictionary<string, int> SelectedProps = new Dictionary<string, int>();
    void Start()
    {
        CurrentLump = Resources.Load<ColorLump>("ColorLumps/Skin/a");
        SelectedProps.Add("01",0);
        SelectedProps.Add("02",0);
        SelectedProps.Add("03",0);
        SelectedProps.Add("10",0);
    }

    /// <summary>
    /// Adds the key or overwrites its index, so repeated calls for one category never throw.
    /// </summary>
    public void RecordSelected(string category, int index)
    {
        if(SelectedProps.ContainsKey(category))
        {
            SelectedProps[category] = index;
        }
        else
        {
            SelectedProps.Add(category, index);
        }
    }

    public bool TryGetRecord(string category, out int index)
    {
        if(SelectedProps.ContainsKey(category))
        {
            index = SelectedProps[category];
            return true;
        }

        // -1 comes back with false when the key is absent.
        index = -1;
        return false;
    }

    public void DeleteSelected(string category)
    {
        // Removing an absent key is a no-op.
        if(SelectedProps.ContainsKey(category))
        {
            SelectedProps.Remove(category);
        }
    }
}
