/*
 * Each effect is a new instance of a prefab, placed and started by Show; the board-cell effects
 * first turn a grid index into a world point with Cell, using the IBubbleBoard assigned to board.
 * The coroutine versions let a caller yield on them: ActiveFire holds 0.6 s, ActiveEarthRun 1.8 s,
 * and the two combine effects last as long as their sweep. The rest start their effect and return
 * at once. The bird is a single scene object that is shown and hidden rather than created.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The visuals of the lantern blasts and the dragon: each puts its effect object at the board cell or
/// place it is given and plays its animation; the effect's clip removes it when done. The sweeps run
/// column by column across the rows they are given.
/// </summary>
public class Effect : MonoBehaviour
{
	public static Effect instance;
	public IBubbleBoard board;
	public GameObject firePrefab;
	public GameObject waterPrefab;
	public GameObject leafPrefab;
	public GameObject earthPrefab;
	public GameObject dragonPrefab;
	public GameObject crystalPrefab;
	public GameObject bird;

	private const float SWEEP_STEP = 0.08f;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The prefab must carry an Animator, since its state is played by name straight away; callers
	/// here ignore the returned object.
	/// </summary>
	private GameObject Show(GameObject prefab, Vector3 position, string animation)
	{
		GameObject effect = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		effect.GetComponent<Animator>().Play(animation);
		return effect;
	}

	/// <summary>
	/// IndexToPosition gives a point in the board's local space, and the given transform carries it
	/// into world space.
	/// </summary>
	private Vector3 Cell(Transform boardTransform, int x, int y)
	{
		return boardTransform.TransformPoint(board.IndexToPosition(x, y));
	}

	/// <summary>
	/// The columns are inclusive at both ends and may run either way; the rows always count up, so
	/// fromRow above toRow shows nothing but still waits once per column.
	/// </summary>
	private IEnumerator Sweep(GameObject prefab, string animation, Transform boardTransform, int fromX, int toX, int fromRow, int toRow)
	{
		// For example, fromX 5 and toX 2 give step -1, so x runs 5, 4, 3, 2 and stops at 1; four
		// columns take about 0.32 s.
		int step = fromX <= toX ? 1 : -1;
		for (int x = fromX; x != toX + step; x += step)
		{
			for (int y = fromRow; y <= toRow; y++)
			{
				Show(prefab, Cell(boardTransform, x, y), animation);
			}
			// The wait comes after each column, including the last.
			yield return new WaitForSeconds(SWEEP_STEP);
		}
	}

	public IEnumerator ActiveFire(int x, int y, Transform boardTransform)
	{
		Show(firePrefab, Cell(boardTransform, x, y), "Fire");
		yield return new WaitForSeconds(0.6f);
	}

	public IEnumerator ActiveEarthRun(int x, int y, Transform boardTransform)
	{
		Show(earthPrefab, Cell(boardTransform, x, y), "EarthRun");
		yield return new WaitForSeconds(1.8f);
	}

	public void ActiveEarth(int x, int y, Transform boardTransform)
	{
		Show(earthPrefab, Cell(boardTransform, x, y), "Earth");
	}

	public void ActiveEarthFire(int x, int y, Transform boardTransform)
	{
		Show(earthPrefab, Cell(boardTransform, x, y), "EarthFire");
	}

	public IEnumerator ActiveWaterCombineEffect(Transform root, int fromX, int toX, int fromRow, int toRow, int type)
	{
		// The arguments, root.parent among them, are read at call time, but nothing shows until
		// the caller runs the returned sweep. Type 0 plays Water and any other value plays
		// WaterFire.
		return Sweep(waterPrefab, type == 0 ? "Water" : "WaterFire", root.parent, fromX, toX, fromRow, toRow);
	}

	public IEnumerator ActiveFireCombineEffect(Transform root, int fromX, int toX, int fromRow, int toRow)
	{
		return Sweep(firePrefab, "Fire", root.parent, fromX, toX, fromRow, toRow);
	}

	public void BreakLeafBubble(Vector3 position, int type)
	{
		Show(leafPrefab, position, "Leaf" + type);
	}

	public void BurstDragon(Vector3 position)
	{
		Show(dragonPrefab, position, "Burst");
	}

	public void CreateCrystal()
	{
		// The crystal appears at this component's own position, not at a board cell.
		Show(crystalPrefab, transform.position, "Crystal");
	}

	public void CreateBird()
	{
		bird.SetActive(true);
		bird.GetComponent<Animator>().Play("Appear");
	}

	public void EnableBird()
	{
		// This does not activate the bird, so it needs CreateBird to have shown it first.
		bird.GetComponent<Animator>().Play("Fly");
	}

	public void DisableBird()
	{
		bird.SetActive(false);
	}
}
