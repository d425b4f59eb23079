using UnityEngine;

/// <summary>
/// The level's goal: the kids to save (targetPanda) and those saved (result), the lantern fills, and
/// the slots the saved kids fly to.
/// </summary>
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

	void Awake()
	{
		currentInstance = this;
	}
}
