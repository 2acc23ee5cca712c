/*
 * Points the canvas's CheckUIObject at this object and enables it while this object is active,
 * then disables it again when this object is disabled.
 */
using UnityEngine;

public class ColorboxTrigger : MonoBehaviour
{
    private CheckUIObject checkUIObject;

    private void Awake()
    {
        checkUIObject = GameObject.Find("Canvas").GetComponent<CheckUIObject>();
    }

    private void OnEnable()
    {
        checkUIObject.TargetObj = gameObject;
        checkUIObject.enabled = true;
    }

    private void OnDisable()
    {
        checkUIObject.enabled = false;
    }

}
