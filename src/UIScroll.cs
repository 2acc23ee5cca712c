/*
 * Keeps a duplicate content panel scrolled in step with the real one. It also holds a coroutine
 * that eases the content toward a target height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScroll : MonoBehaviour
{
    public ScrollRect ScrollRect;
    public RectTransform Content;
    /// <summary>
    /// Its position is overwritten with Content's whenever the scroll event fires.
    /// </summary>
    public RectTransform ThirContentDup; // 克隆第四菜单的Content，依靠它的滚动8演出第三菜单也能滚动的感觉
    public GridLayoutGroup Grid;

    private bool isApproaching;
    private float approachSpeed = 7f; // 趋近的速度系数

    void Start()
    {

    }

    void Update()
    {

    }


    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    IEnumerator ApproachingTo(int appr)
    {
        // The loop runs only while isApproaching is true, so the flag must be set before the
        // coroutine starts. It stops itself once within 0.1 units.
        while (isApproaching) // isApproaching启停协调程序
        {
            Vector3 pos = Content.localPosition;
            // Each frame closes 7 × deltaTime of the remaining gap, about 11.7% at 60 frames per
            // second.
            pos.y = Mathf.Lerp(Content.localPosition.y, appr, approachSpeed * Time.deltaTime);
            Content.localPosition = pos;

            if (Mathf.Abs(Content.localPosition.y - appr) < 0.1f)
            {
                isApproaching = false;
            }

            yield return null;
        }
    }

	public void OnScrollThirContent(Vector2 normalizedPosition)
	{
		// The scroll value is ignored; only Content's anchored position is copied.
		ThirContentDup.anchoredPosition = Content.anchoredPosition;
	}
}
