using UnityEngine;
using System.Collections;

/// <summary>
/// A coin paid into the shop: once StartMoving is called it flies to targetPosition and goes.
/// </summary>
public class CoinCloneController : MonoBehaviour
{
	public Transform targetPosition;

	public void StartMoving()
	{
		StartCoroutine(Fly());
	}

	IEnumerator Fly()
	{
		yield return StartCoroutine(GetComponent<MovingQueue>().tweenTo(targetPosition.position, 0.6f));
		Destroy(gameObject);
	}
}
