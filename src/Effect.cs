using UnityEngine;
using System.Collections;

public class Effect : MonoBehaviour
{
	public static Effect instance;

	public IEnumerator ActiveFire(int x, int y, Transform board) { yield break; }
	public IEnumerator ActiveEarthRun(int x, int y, Transform board) { yield break; }
	public void ActiveEarth(int x, int y, Transform board) { }
	public void ActiveEarthFire(int x, int y, Transform board) { }
	public IEnumerator ActiveWaterCombineEffect(Transform root, int fromX, int toX, int fromRow, int toRow, int type) { yield break; }
	public IEnumerator ActiveFireCombineEffect(Transform root, int fromX, int toX, int fromRow, int toRow) { yield break; }
	public void BreakLeafBubble(Vector3 position, int type) { }
	public void BurstDragon(Vector3 position) { }
	public void CreateCrystal() { }
	public void CreateBird() { }
	public void EnableBird() { }
	public void DisableBird() { }
}
