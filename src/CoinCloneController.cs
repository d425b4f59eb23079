using UnityEngine;

public class CoinCloneController : MonoBehaviour
{
	public Transform targetPosition;

	public void StartMoving() { }
}
