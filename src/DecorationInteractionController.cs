/*
 * Press-and-drag handling for spawned decorations: unlike bodies, they skip the body list and
 * gestures, and instead raise their sorting order by 3 while held and arm the delete trigger with
 * themselves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DecorationInteractionController : InteractionController
{
    private void Start()
    {
        DeleteTriggerAnim = GameObject.Find("DeleteTrigger").GetComponent<DG.Tweening.DOTweenAnimation>();
        // Adds the 2D collider that pointer raycasts need to hit the sprite.
        gameObject.AddComponent<BoxCollider2D>();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        Locked = true;
        DeleteTrigger.Instance.BodyPointerId = eventData.pointerId;
        var sprRen = GetComponent<SpriteRenderer>();
        // This +3 and the -3 on release must stay paired, or the decoration's order drifts.
        sprRen.sortingOrder += 3;
        DeleteTrigger.Instance.TargetObject = gameObject;
        DeleteTriggerAnim.DOPlayForward();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        Locked = false;
        var sprRen = GetComponent<SpriteRenderer>();
        sprRen.sortingOrder -= 3;
        DeleteTriggerAnim.DOPlayBackwards();
    }
}
