/*
 * Every member is abstract, so a concrete board has to implement all of them before
 * GameplayController and Effect can hold it in their board fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The board that GameplayController drives; BubbleBoard is the one the game uses.
/// </summary>
public abstract class IBubbleBoard : MonoBehaviour
{
	public abstract bool isDoneLoading();
	public abstract MapData GetMapData();
	public abstract List<Bubble> GetBubbleList();
	public abstract void SetNeedUpdateBoard(bool updateBoard);
	public abstract void ClearBubbleList();
	public abstract void InitBubbleBoard();
	public abstract void AddFlyingBubble(Bubble root, Bubble metBubble);
	public abstract void AddFlyingBubble(Bubble root, int x, int y);
	public abstract int GetRandomColor();
	public abstract void UpdateWinLose();
	public abstract void DropEveryThing();
	public abstract Bubble MeetAnyBubble(Vector3 pos, bool transparentCheck = false, Bubble root = null);
	/// <summary>
	/// Effect passes this result through a transform's TransformPoint, so it is a local point of
	/// the board.
	/// </summary>
	public abstract Vector3 IndexToPosition(int x, int y);
	public abstract bool IsMoving();
}
