using UnityEngine;
using System.Collections;

public class MovingQueue : MonoBehaviour
{
	public void moveTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3)) { }
	public IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3)) { yield break; }
	public IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = default(Vector3)) { yield break; }
}
