/*
 * Stand-in for EasyTouch's two-finger gesture events. The host raises them for a pinch or a twist.
 */
using System;

public class Gesture
{
	public float deltaPinch;
	public float twistAngle;
}

public static class EasyTouch
{
	public static event Action<Gesture> On_PinchIn;
	public static event Action<Gesture> On_PinchOut;
	public static event Action<Gesture> On_Twist;

	/// <summary>Fingers moving apart (delta &gt; 0) or together (delta &lt; 0) by that many pixels.</summary>
	public static void RaisePinch(float delta)
	{
		var gesture = new Gesture { deltaPinch = Math.Abs(delta) };
		(delta > 0 ? On_PinchOut : On_PinchIn)?.Invoke(gesture);
	}

	public static void RaiseTwist(float angle) => On_Twist?.Invoke(new Gesture { twistAngle = angle });

	internal static void Reset()
	{
		On_PinchIn = null;
		On_PinchOut = null;
		On_Twist = null;
	}
}
