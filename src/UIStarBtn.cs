using UnityEngine;

public class UIStarBtn : MonoBehaviour
{
    void Start()
    {
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnStarBtnClick);
    }

    public void OnStarBtnClick()
    {
        //Sibling index means which star is being clicked
        SendMessageUpwards("DisplayStar", transform.GetSiblingIndex());
    }
}
