/*
 * Spawns decoration sprites from prefabs into parent transforms, with each array index pairing a
 * prefab with its parent, and clears them all on request.
 */
using UnityEngine;

public class DecorationController : MonoBehaviour
{
    public static DecorationController Instance;

    public GameObject[] DecorationPrefabs;

    public Transform[] ParentTrans;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 根据点击UI生成贴图,根据有几个Trans判断有多少个类型的贴图
    /// </summary>
    /// <param name="index">对应ParentTrans的索引转化为贴图类型</param>
    /// <param name="sprite">预制体渲染器的sprite</param>
    public void SpawnDecoration(int index, Sprite sprite)
    {
        // worldPositionStays false keeps the prefab's local transform relative to the parent;
        // index must be valid for both arrays.
        GameObject g = Instantiate(DecorationPrefabs[index], ParentTrans[index], false);
        g.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public void ClearDecoration()
    {
        foreach (var item in ParentTrans)
        {
            for (int i = 0; i < item.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays stable while
                // this loop runs.
                Destroy(item.GetChild(i).gameObject);
            }
        }
    }
    
    
}
