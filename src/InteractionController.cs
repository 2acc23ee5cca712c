/*
 * Lets a body be pressed, dragged and deleted. Pointer down makes it the current Body, moves it to
 * the top of the body list and sorting order, shows its selection box and turns on pinch and twist
 * gestures. Pointer up hides the box, turns off the gestures and plays the delete-trigger
 * animation backwards. DecorationInteractionController overrides the press and release handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractionController : MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public DG.Tweening.DOTweenAnimation DeleteTriggerAnim;

    /// <summary>
    /// True while pressed; DeleteTrigger reads it to tell a held object from one that only passes
    /// over the trash.
    /// </summary>
    public bool Locked;

    private void Start()
    {
        DeleteTriggerAnim = GameObject.Find("DeleteTrigger").GetComponent<DG.Tweening.DOTweenAnimation>();
    }

    /// <summary>
    /// 在身体成功显示内容后添加
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        var bodyList = UIController.Instance.BodyList;
        DeleteTrigger.Instance.BodyPointerId = eventData.pointerId;
        Locked = true;
        BodyController.Instance.SubscribeFingerEvent();
        transform.Find("SelectedBox").gameObject.SetActive(true);
        // 调整顺序,成为操作的单位
        int index = bodyList.IndexOf(transform);
        if (index != bodyList.Count - 1)
        {
            bodyList.Remove(transform);
            for (int i = index; i < bodyList.Count; i++)
            {
                bodyList[i].GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder -= 1;
            }
            transform.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = bodyList.Count;
            bodyList.Add(transform);
        }
        BodyController.Instance.Body = transform;
        // With a single body, the delete trigger is not armed, so the last body can't be dragged
        // to the trash.
        if (UIController.Instance.BodyList.Count <= 1)
        {
            return;
        }
        DeleteTrigger.Instance.TargetObject = gameObject;
        DeleteTriggerAnim.DOPlayForward();
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        Locked = false;
        BodyController.Instance.UnsubscribeFingerEvent();
        transform.Find("SelectedBox").gameObject.SetActive(false);
        DeleteTriggerAnim.DOPlayBackwards();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Both screen points are converted, so the world-space difference moves the object exactly
        // with the pointer wherever it was grabbed.
        Vector3 currentPoint = Camera.main.ScreenToWorldPoint(eventData.position);
        Vector3 lastPoint = Camera.main.ScreenToWorldPoint(eventData.position - eventData.delta);
        Vector3 delta = currentPoint - lastPoint;
        transform.position += delta;
    }
}
