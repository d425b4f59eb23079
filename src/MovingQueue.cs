/*
 * moveTo runs a tween on this component, while tweenTo and tweenToLocal only return one for the
 * caller to start or yield on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Moves its object to a place over a time, optionally along a curve bent by manipulate.
/// </summary>
public class MovingQueue : MonoBehaviour
{
	public void moveTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		// This cancels any tween this component is still running, so the newest move wins.
		StopAllCoroutines();
		StartCoroutine(tweenTo(destination, duration, manipulate));
	}

	public IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		return Tween(destination, duration, manipulate, false);
	}

	public IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		return Tween(destination, duration, manipulate, true);
	}

	IEnumerator Tween(Vector3 destination, float duration, Vector3 manipulate, bool local)
	{
		// The start point is read when the tween first runs, not when it is created.
		Vector3 start = local ? transform.localPosition : transform.position;
		float timeThrough = 0f;
		while (timeThrough < duration)
		{
			timeThrough += Time.deltaTime;
			float t = Mathf.Clamp01(timeThrough / duration);
			// The bend is sin(t·π), which is zero at both ends and full at the midpoint. For
			// example, moving from (0,0,0) to (2,0,0) with manipulate (0,1,0) passes (1,1,0) at t
			// 0.5.
			Vector3 target = Vector3.Lerp(start, destination, t) + manipulate * Mathf.Sin(t * Mathf.PI);
			if (local) transform.localPosition = target; else transform.position = target;
			yield return null;
		}
		// A duration of zero or less skips the loop, so the object jumps straight to the
		// destination.
		if (local) transform.localPosition = destination; else transform.position = destination;
	}
}
