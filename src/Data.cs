/*
 * Loads the read-only item catalogue from Resources and the unlock state from the persistent data
 * folder. On first run it seeds that file from the bundled default, so later launches read and
 * update the saved copy. Unlock checks scan the video-unlock list by exact name, and each unlock
 * appends a name and rewrites the whole file. ColorPathToJson is a separate helper that writes
 * generated colour resource entries as JSON.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using LitJson;

public class Data : MonoBehaviour
{
    public static Data Instance;

    public Items DataItem;

    public Unlocked DataUnlocked;

    private string[] letter;

    private readonly List<ColorRes> pathList = new List<ColorRes>();

    private void Awake()
    {
        Instance = this;
        //　Items只读
        DataItem = JsonMapper.ToObject<Items>(Resources.Load<TextAsset>("Data/Items").text);
        if (File.Exists(Application.persistentDataPath + "/Unlocked.json"))
        {
            DataUnlocked = JsonMapper.ToObject<Unlocked>(File.ReadAllText(Application.persistentDataPath + "/Unlocked.json"));
        }
        else
        {
            DataUnlocked = JsonMapper.ToObject<Unlocked>(Resources.Load<TextAsset>("Data/Unlocked").text);
            print("first writing");
            // The bundled text is copied as is, so the next launch takes the file branch.
            File.WriteAllText(Application.persistentDataPath + "/Unlocked.json", Resources.Load<TextAsset>("Data/Unlocked").text);
        }
    }

    private void Start()
    {
    }

    public void ColorPathToJson()
    {
        // Builds one entry per letter, with a name and path ending in that letter; pathList is a
        // field, so repeated calls append to the earlier entries before writing.
        letter = new string[] { "h", "i" };
        for (int j = 0; j < 1; j++)
        {
            foreach (var l in letter)
            {
                ColorRes res = new ColorRes { Name = "hair_other_colorLump_" + l, Path = "ColorLumps/Hair&Clothes/RGB/" + l };
                pathList.Add(res);
            }
        }
        var json = JsonMapper.ToJson(pathList);
        File.WriteAllText(@"D:\DevelopForCalbenix\AvatarMaker\2017.3.1f\AvatarMaker\Assets\Resources\Data\temp.json", json);
    }

    /// <summary>
    /// 检测item是否解锁，如果未解锁则返回true，反之亦然
    /// </summary>
    public bool JudgeItemIsLocked(string name)
    {
        // Exact, case-sensitive match; an empty list reports every item as locked.
        foreach (var item in DataUnlocked.UnlockedVideoItemList)
        {
            if (item == name)
                return false;
        }
        return true;
    }

    public void AddUnlockedVideoItem(string name)
    {
        // Adds without checking for duplicates; the whole Unlocked object is written on every add.
        DataUnlocked.UnlockedVideoItemList.Add(name);
        SaveDataUnlocked(Application.persistentDataPath + "/Unlocked.json");
    }

    public void SaveDataUnlocked(string savePath)
    {
        print("Writing");
        File.WriteAllText(savePath, JsonMapper.ToJson(DataUnlocked));
        print("write end");
    }

    public void UnlockItem(string name, UnityEngine.Events.UnityAction action)
    {
        // The callback runs before the unlock is recorded and saved; a null callback is skipped.
        if (action != null)
        {
            action();
        }
        AddUnlockedVideoItem(name);
    }
}
