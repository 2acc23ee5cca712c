/*
 * Stand-in for DOTween's DOTweenAnimation component (DG.Tweening): a tween that is either at its start or at
 * its end. Playing it gets there at once; nothing moves on screen, and the host's text view shows the end.
 */
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public bool atEnd;

		public void DOPlayForward() => atEnd = true;

		public void DOPlayBackwards() => atEnd = false;
	}
}
