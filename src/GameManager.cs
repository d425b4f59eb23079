using UnityEngine;

public class GameManager : MonoBehaviour
{
	public static GameManager currentInstance;
	public int targetPanda;
	public int result;
	public float bombFill;
	public float fireFill;
	public float snakeFill;
	public float horzFill;
	public Vector3[] kitPos;
	public int ind;
	public bool isCompleted;
}
