/*
 * Runs a bubble grid of twelve columns whose alternate rows are offset by half a bubble.
 * InitBubbleBoard places the board and camera and sizes the grid, and Update then builds the map a
 * few bubbles per call until loading finishes. Update also tests flying bubbles against the board;
 * on contact AddFlyingBubble snaps the bubble into a free cell, links it to its neighbours, fires
 * special effects and raises needUpdateBoard. The next Update runs UpdateProcessList, which
 * removes queued bubbles, drops those no longer joined to the top row and asks UpdateMoving to
 * reposition the board. Bubbles are tracked both in _bubbleList and in _bubblesArray, and the
 * attach, match and drop paths update both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class BubbleBoard : IBubbleBoard {
	#region Variables


	/// <summary>
	/// Column count of every grid row; several methods hard-code 11 as the last column, so those
	/// spots assume this stays 12.
	/// </summary>
	private int _bubbleEachRow = 12;
	/// <summary>
	/// Set after a bubble attaches; the next Update clears it, then runs UpdateProcessList and the
	/// win/lose check once.
	/// </summary>
	public bool needUpdateBoard; 
	public bool needUpdateDrop;
	/// <summary>
	/// Static, so every board instance shares it; when set, the next Update starts a board move (or
	/// the move back) and clears it.
	/// </summary>
	public static bool needUpdateMoving = false;
	public GameObject BubblePrefab;
	public GameplayController _gameplayController;

	#region Building the board
	public MapData mapData;
	private int _currentRowCount;
	private bool didFinishLoading;
	private int currentLoadState;
	/// <summary>
	/// Map records consumed per UpdateLoadingMap call, which spreads instantiation of a large map
	/// over several calls.
	/// </summary>
	private int bubbleCreatePerFrame = 5;
	#endregion

	#region Controlling the bubbles
	/// <summary>
	/// Every bubble currently on the board, in insertion order; GetRandomColor samples it and
	/// ClearVisited resets flags only on bubbles still in it.
	/// </summary>
	public List<Bubble> _bubbleList;
	/// <summary>
	/// World y of the lowest occupied row, refreshed by UpdateBoardedBubbles; flying bubbles below
	/// this minus one radius skip collision tests.
	/// </summary>
	public float lowestBubblePos;
	public float highestBubblePos;
	public int lowestBubbleY;
	/// <summary>
	/// Indexed [mapSizeY - _positionY, column]: with mapSizeY = 10, a bubble at _positionY 10 sits
	/// in array row 0 (the top row, local y 0) and one at _positionY 8 sits in array row 2 at local
	/// y -2 * (BUBBLE_RADIUS - 0.06).
	/// </summary>
	public Bubble[,] _bubblesArray;
	/// <summary>
	/// Added to BUBBLE_RADIUS to give the vertical row pitch, so rows sit 0.06 closer than one
	/// radius and overlap slightly.
	/// </summary>
	private float reduceY = -0.06f;
	/// <summary>
	/// Current number of rows in _bubblesArray; starts at mapSizeY + 5 and grows by two when a
	/// bubble attaches past the last row.
	/// </summary>
	private int lengthY;
	#endregion

	#region Searching and Destroying the Bubbles
	/// <summary>
	/// Filled during attach and by the effect processors, drained and cleared at the end of
	/// UpdateProcessList; entries wait here if no pass runs.
	/// </summary>
	public List<Bubble> _nextProcessList; //contains bubble that process later
	/// <summary>
	/// Scratch result of the same-colour flood fill; it is cleared before each fill, and the effect
	/// processors also receive it as a container.
	/// </summary>
	public List<Bubble> _connectedList;
	/// <summary>
	/// The bubble whose match is resolved by the next UpdateProcessList; left null when other
	/// bubbles are still flying or a death bubble fired.
	/// </summary>
	private Bubble _lastFlyingBubble;
	public float bubbleBound;

	#endregion

	#region Moving the board
	/// <summary>
	/// Seconds UpdateMoving waits before sliding the board; effects add to it or overwrite it, and
	/// it is copied into waitToFinishTime.
	/// </summary>
	private float movingDelay;
	/// <summary>
	/// World units the board moves per frame in UpdateMoving, so a move of 0.6 takes about 20
	/// frames.
	/// </summary>
	public float movingspeed = 0.03f;

	#endregion

	/// <summary>
	/// How far a special bubble attached above TopWall; UpdateMoving shifts the board down by this
	/// much and later back up.
	/// </summary>
	public float distance;
	private Transform boardTransform;
	/// <summary>
	/// Cached wait reused by ActiveDeath, so each death avoids allocating a new WaitForSeconds.
	/// </summary>
	private WaitForSeconds zeroPointNine = new WaitForSeconds(0.9f);
	/// <summary>
	/// Colour returned last by GetRandomColor, and with lastColorCount the length of the current
	/// run, used to break up runs of one colour.
	/// </summary>
	private int lastColor = -1;
	/// <summary>
	/// Set by UpdateMoving after a downward shift by distance; the next Update then calls
	/// MovingBack instead of a normal move.
	/// </summary>
	private bool needMovingBack;
	private int lastColorCount;
	private bool needDelay = true;
	/// <summary>
	/// Static flag raised only for the duration of the AddFlyingBubble call made from
	/// UpdateFlyingBubble after a real hit.
	/// </summary>
	public static bool isMeetAnyBubble;
	#endregion

	/// <summary>
	/// Seconds of drop animation (0.04 per dropped bubble); UpdateMoving adds it to the wait before
	/// the board settles and then zeroes it.
	/// </summary>
	private float drop_time;//time animation cho bong roi
	/// <summary>
	/// True while an UpdateMoving coroutine runs; IsMoving reports it.
	/// </summary>
	private bool isMoving;
	/// <summary>
	/// Marks that the running UpdateMoving is the return leg of an overshoot shift, which changes
	/// its delays and what it does when it ends.
	/// </summary>
	private bool isMovingBack;

	public override bool isDoneLoading() {
		return didFinishLoading;
	}
	public override MapData GetMapData() {
		return mapData;
	}
	public override List<Bubble> GetBubbleList(){
		return _bubbleList;
	}
	public override void SetNeedUpdateBoard(bool updateBoard){
		needUpdateBoard = updateBoard;
	}

	/// <summary>
	/// Only empties the list; the grid array and neighbour links keep their references.
	/// </summary>
	public override void ClearBubbleList() {
		_bubbleList.Clear();
	}
	void Awake () {
		// Caches the transform because board position is read and written on nearly every path.
		boardTransform = transform;
	}
	// Use this for initialization
	void Start () {
		needUpdateBoard = false;
		needUpdateMoving = false;
		// The controller is looked up by the scene object name "GameSceneController"; most board
		// methods dereference it, so it must exist before Update runs.
		_gameplayController = GameObject.Find("GameSceneController").GetComponent<GameplayController>();	}
	#region Map Building

	/// <summary>
	/// Must run before loading starts: it sets mapData, allocates the grid, resets currentLoadState
	/// and clears didFinishLoading so Update resumes UpdateLoadingMap.
	/// </summary>
	public override void InitBubbleBoard() {
		didFinishLoading = false;

		// Any failure of the cache lookup is treated like a miss and falls through to loading the
		// level and caching it.
		try {
			mapData  = GlobalData.PreloadedMapData[GlobalData.GetCurrentLevel()];
		} catch (Exception e) {
			mapData = null;
		}

		if(mapData == null){
			
			mapData = new MapData();
			mapData.LoadData(GlobalData.GetCurrentLevel());
			GlobalData.PreloadedMapData.Add(GlobalData.GetCurrentLevel() , mapData);

		}
		// Places the board origin (the top row) one row above the map height in world y, but never
		// below TopLimit.
		float posY = (mapData.mapSizeY + 1) * (Bubble.BUBBLE_RADIUS + reduceY);
		if (posY < GameplayController.TopLimit) {
			posY = GameplayController.TopLimit;
		}
		// The half radius centres column 0 against the left wall; GetMapDisplacement adds nothing
		// here.
		float posX = GameplayController.LeftWall-0.05f + Bubble.BUBBLE_RADIUS / 2;
		boardTransform.position = new Vector3(posX + GetMapDisplacement(), posY, boardTransform.position.z);

		// Five spare rows below the map leave room for attached bubbles before the array has to
		// grow.
		_bubblesArray = new Bubble[mapData.mapSizeY + 5, _bubbleEachRow];
		lengthY = mapData.mapSizeY + 5;
		Camera camera = Camera.main;
		// Camera height follows the board top plus TopLimit and 1.5, clamped so it never goes
		// below y 0.
		float cameraY = boardTransform.position.y + GameplayController.TopLimit + 1.5f;
		if (cameraY < 0) {
			cameraY = 0;
		}
		camera.transform.position = new Vector3(camera.transform.position.x, cameraY, camera.transform.position.z);
		// Restarts map streaming from the first record of bubbleData.
		currentLoadState = 0;
	}

	/// <summary>
	/// Fills row _currentRowCount with colours from GetRandomColor, then moves the row counter down
	/// one row.
	/// </summary>
	private void CreateBubbleRow() {
		for (int x = 0; x < _bubbleEachRow; x++) {
			int bubbleID = GetRandomColor();
			CreateBubbleAt(x, _currentRowCount, bubbleID);
		}
		_currentRowCount--;
	}

	/// <summary>
	/// Instantiates one bubble, places it at its grid cell in board-local space, registers it in
	/// the list and grid and links it to neighbours.
	/// </summary>
	private Bubble CreateBubbleAt(int x, int y, int id, int special = 0, int subID = 0, int dataValue = -1) {

		GameObject newGameobject = (GameObject)UnityEngine.MonoBehaviour.Instantiate(BubblePrefab, boardTransform.position,BubblePrefab.transform.rotation);
		// Odd and even rows differ by half a radius depending on CheckLeftDisplacement;
		// IndexToPosition uses the same formula.
		float posX = x * Bubble.BUBBLE_RADIUS + (CheckLeftDisplacement(y) ? 0 : 1) * Bubble.BUBBLE_RADIUS / 2;
		float posY = (y - mapData.mapSizeY) * (Bubble.BUBBLE_RADIUS + reduceY);

		Vector3 bubblePos = new Vector3(posX, posY, -0.5f);
		newGameobject.transform.localPosition = bubblePos;
		// IDs 5 to 8 keep the prefab's unit scale; all others get BUBBLE_SCALE.
		if (id == 5 || id == 6 || id == 7 || id == 8) {
			newGameobject.transform.localScale = Vector3.one;
		} else {
			newGameobject.transform.localScale = new Vector3(Bubble.BUBBLE_SCALE, Bubble.BUBBLE_SCALE, 1);
		}
		// With worldPositionStays false the position set above is kept as a local offset from the
		// board, not converted from world space.
		newGameobject.transform.SetParent(boardTransform,false);
		Bubble newBubble = newGameobject.GetComponent("Bubble") as Bubble;
		newBubble.SetBubbleColor(id, special, false, subID, dataValue);
		newBubble.UpdateEffectID (id);
		newBubble._positionX = x;
		newBubble._positionY = y;

		_bubbleList.Add(newBubble);
		// Grid row is inverted from _positionY so row 0 is always the top row.
		_bubblesArray [mapData.mapSizeY - y, x] = newBubble;
		SetBubbleLinks(newBubble);
		// IDs of 26 are also registered in the controller's lstQuestion list.
		if (id == 26) {
			_gameplayController.lstQuestion.Add (newBubble);
		}
		return newBubble;

	}
	#endregion
	#region Operate Bubbles

	/// <summary>
	/// Turns a flying bubble into a board bubble: snaps it to the nearest free cell, links it,
	/// triggers special effects and neighbour reactions, and flags the board for UpdateProcessList.
	/// </summary>
	public override void AddFlyingBubble(Bubble root, Bubble metBubble){
		movingDelay = 0;
		_gameplayController._flyingBubbles.Remove(root);
		_gameplayController.waitToFinishTime = 0;
		GameplayController.DROP_DELAY_TIME = 0;
        root.isMoving = false;
        root.gameObject.tag ="bubble";
        // Reparenting with worldPositionStays true keeps its world position, so its localPosition
        // is the hit point relative to the board, which the snap below needs.
        root.transform.SetParent(boardTransform,true);
		// Step used to walk the bubble back along its path, a tenth of its velocity per try, while
		// the snapped cell is taken.
		Vector3 backVector = root.velocity / 10;
		// Banker's rounding of local y over the row pitch gives the row; e.g. local y -2.1 pitches
		// rounds to -2, so with mapSizeY 10 the row is 8.
		int positionY = (int)Math.Round(	root.transform.localPosition.y / (Bubble.BUBBLE_RADIUS + reduceY),MidpointRounding.ToEven) + mapData.mapSizeY;
		int positionX = (int)Math.Round((root.transform.localPosition.x - (CheckLeftDisplacement(positionY) ? 0 : Bubble.BUBBLE_RADIUS / 2)) / Bubble.BUBBLE_RADIUS,MidpointRounding.ToEven);

		// Clamps the row so the bubble never snaps above the top row, and clamps the column into
		// 0..11.
		positionY = positionY > mapData.mapSizeY ? mapData.mapSizeY : positionY;
		int y = mapData.mapSizeY - positionY;
		positionX = positionX < 0 ? 0 : positionX > 11 ? 11 : positionX;
            
		if (y < lengthY) {
			// Backs the bubble away step by step until its cell is empty; touching either wall
			// flips the step's x so the walk stays on the board.
			while (y>=0 && y < lengthY && _bubblesArray [y, positionX] != null) {
                root.transform.position -= backVector;
                if (root.transform.position.x <= GameplayController.LeftWall + Bubble.BUBBLE_RADIUS / 2){
                    backVector.x *= -1;
                    root.transform.position = new Vector3(GameplayController.LeftWall + Bubble.BUBBLE_RADIUS / 2, root.transform.position.y, root.transform.position.z);
                }
                else if (root.transform.position.x >= GameplayController.RightWall - Bubble.BUBBLE_RADIUS / 2)
                {
                    backVector.x *= -1;
                    root.transform.position = new Vector3(GameplayController.RightWall - Bubble.BUBBLE_RADIUS / 2, root.transform.position.y, root.transform.position.z);
                }
                positionY = (int)Math.Round(root.transform.localPosition.y / (Bubble.BUBBLE_RADIUS + reduceY), MidpointRounding.ToEven) + mapData.mapSizeY;
                positionX = (int)Math.Round((root.transform.localPosition.x - (CheckLeftDisplacement(positionY) ? 0 : Bubble.BUBBLE_RADIUS / 2)) / Bubble.BUBBLE_RADIUS, MidpointRounding.ToEven);
                positionX = positionX < 0 ? 0 : positionX > 11 ? 11 : positionX;
                y = mapData.mapSizeY - positionY;

            }
		}
		// Row-major Array.Copy keeps every [row, column] in place because the column count does
		// not change; growing by two covers a row up to lengthY + 1.
		if (y >= lengthY) {  
			lengthY += 2;
			Bubble[,] newBubbleList = new Bubble[ lengthY, _bubbleEachRow];
			Array.Copy(_bubblesArray,newBubbleList,_bubblesArray.Length);
			_bubblesArray = newBubbleList;
		}
		float posX = 0;
		float posY = 0;
		posX = positionX * Bubble.BUBBLE_RADIUS;
		if (!CheckLeftDisplacement(positionY)) {
			posX += Bubble.BUBBLE_RADIUS/2;
		}
		posY = (positionY - mapData.mapSizeY) * (Bubble.BUBBLE_RADIUS + reduceY);

		Vector3 bubblePos = new Vector3(posX, posY, -0.5f);
		root.transform.localPosition = bubblePos;
		// Plain bubbles and effect 16 get the board scale; other effect bubbles keep their current
		// scale.
		if (root.effectID == 0|| root.effectID == 16) {
			root.transform.localScale =  new Vector3(Bubble.BUBBLE_SCALE, Bubble.BUBBLE_SCALE, 1);
		}
		root._positionX = positionX;
		root._positionY = positionY;
		// Links must be made before the neighbour loop below, which reads root.linkedBubbles.
		SetBubbleLinks(root);

		_bubbleList.Add(root);
		_bubblesArray [y, positionX] = root;
		if (root.effectID == 0) {
			Animator anim = root.ShowingPart.GetComponent<Animator> ();
			anim.enabled = true;
			if (!root.IsABounce ()) {
				anim.Play ("Touched");
			}
		}


		distance = 0;
		// Effect bubbles attached above TopWall record the overshoot in distance and request a
		// board move, then fire their own effect right away.
		if (root.effectID > 0) {
			if ( root.transform.position.y > GameplayController.TopWall ) {
				distance = root.transform.position.y - GameplayController.TopWall;
				needUpdateMoving = true;
			}
			UpdateProccessListForSpecialBubble(root, _connectedList);

		} 
		// If any neighbour has a plain colour ID 0..4, the ID 11 and ID 13 reactions below are
		// skipped.
		bool checkPangLink = false;
		foreach (Bubble b in root.linkedBubbles) {
			if (b.ID >= 0 && b.ID <= 4) {
				checkPangLink = true;
				break;
			}		
		}
		bool death = false;
		Bubble linkedBubble = null;
		for (int i=0; i<root.linkedBubbles.Count;i++) {
			linkedBubble = root.linkedBubbles [i];
			if (linkedBubble == null) {
				continue;
			}
			// An ID 11 neighbour queues the attached bubble itself for removal in the next
			// UpdateProcessList pass.
			if (linkedBubble.ID == 11 && !checkPangLink) {
				AudioClipManager.instance.SpikeHit ();
				_nextProcessList.Add(root);
			}
			// An ID 13 neighbour starts ActiveDeath, which ends in defeat; the break skips the
			// remaining neighbours and death also blocks the match check below.
			if (linkedBubble.ID == 13 && !checkPangLink) {
				death = true;
				AudioClipManager.instance.DeathActive ();
				StartCoroutine (ActiveDeath (linkedBubble));
				break;
			}

			if (linkedBubble != root && linkedBubble.effectID > 0) {
				UpdateProccessListForSpecialBubble(linkedBubble, _connectedList);
			} 
			// Non-bounce neighbours get a short nudge away from the new bubble.
			if (!linkedBubble.IsABounce ()) {
				StartCoroutine(MoveTouchedBubble (root, linkedBubble));
			}
		}


		// A match is only resolved when no other bubble is still flying and no death fired;
		// otherwise _lastFlyingBubble is cleared.
		if (!death && _gameplayController._flyingBubbles.Count == 0) {
			_lastFlyingBubble = root;

		} else {
			_lastFlyingBubble = null;

		}
		needUpdateBoard = true;
        // Removing the rigidbody and collider stops physics from moving or hitting the bubble once
        // it is on the grid.
        Destroy(root.rigid);
        if (root.GetComponent<CircleCollider2D>() != null)
        {
            Destroy(root.GetComponent<CircleCollider2D>());
        }
	}

	/// <summary>
	/// Same attach sequence as the other overload but for a known cell, so no snapping or search
	/// for a free cell; a change to the shared steps must be made in both.
	/// </summary>
	public override void AddFlyingBubble(Bubble root, int x, int y){
		movingDelay = 0;
		_gameplayController._flyingBubbles.Remove(root);
		_gameplayController.waitToFinishTime = 0;
		GameplayController.DROP_DELAY_TIME = 0;
        root.isMoving = false;
        root.gameObject.tag ="bubble";
        root.transform.SetParent(boardTransform,true);

		// Grows the grid by two rows when the target row lies past the current last row.
		int yInverted = mapData.mapSizeY - y;
		if (yInverted >= lengthY) {  
			lengthY += 2;
			Bubble[,] newBubbleList = new Bubble[ lengthY, _bubbleEachRow];
			Array.Copy(_bubblesArray,newBubbleList,_bubblesArray.Length);
			_bubblesArray = newBubbleList;
		}
		float posX = 0;
		float posY = 0;
		posX = x * Bubble.BUBBLE_RADIUS;
		// Applies the half-radius shift for rows that do not start on the left.
		if (!CheckLeftDisplacement(y)) {
			posX += Bubble.BUBBLE_RADIUS/2;
		}

		posY = (y - mapData.mapSizeY) * (Bubble.BUBBLE_RADIUS + reduceY);

		Vector3 bubblePos = new Vector3(posX, posY, -0.5f);
		root.transform.localPosition = bubblePos;
		if (root.effectID == 0 || root.effectID == 16) {
			root.transform.localScale =  new Vector3(Bubble.BUBBLE_SCALE, Bubble.BUBBLE_SCALE, 1);
		}
		root._positionX = x;
		root._positionY = y;
		SetBubbleLinks(root);

		_bubbleList.Add(root);
		_bubblesArray [yInverted, x] = root;
		if (root.effectID == 0) {
			Animator anim = root.ShowingPart.GetComponent<Animator> ();
			anim.enabled = true;
			if (!root.IsABounce ()) {
				anim.Play ("Touched");
			}
		}


		distance = 0;
		if (root.effectID > 0) {
			if ( root.transform.position.y > GameplayController.TopWall ) {
				distance = root.transform.position.y - GameplayController.TopWall;
				needUpdateMoving = true;
			}
			UpdateProccessListForSpecialBubble(root, _connectedList);

		} 
		bool checkPangLink = false;
		foreach (Bubble b in root.linkedBubbles) {
			if (b.ID >= 0 && b.ID <= 4) {
				checkPangLink = true;
				break;
			}		
		}
		bool death = false;
		Bubble linkedBubble = null;
		for (int i=0; i<root.linkedBubbles.Count;i++) {
			linkedBubble = root.linkedBubbles [i];
			if (linkedBubble == null) {
				continue;
			}
			if (linkedBubble.ID == 11 && !checkPangLink) {
				AudioClipManager.instance.SpikeHit ();
				_nextProcessList.Add(root);
			}
			if (linkedBubble.ID == 13 && !checkPangLink) {
				death = true;
				AudioClipManager.instance.DeathActive ();
				StartCoroutine (ActiveDeath (linkedBubble));
				break;
			}

			if (linkedBubble != root && linkedBubble.effectID > 0) {
				UpdateProccessListForSpecialBubble(linkedBubble, _connectedList);
			} 
			if (!linkedBubble.IsABounce ()) {
				StartCoroutine(MoveTouchedBubble (root, linkedBubble));
			}
		}


		if (!death && _gameplayController._flyingBubbles.Count == 0) {
			_lastFlyingBubble = root;

		} else {
			_lastFlyingBubble = null;

		}
		needUpdateBoard = true;
        Destroy(root.rigid);
        if (root.GetComponent<CircleCollider2D>() != null)
        {
            Destroy(root.GetComponent<CircleCollider2D>());
        }
	}

    /// <summary>
    /// Waits the given seconds, then runs the special effect of root using _connectedList as
    /// container.
    /// </summary>
    private IEnumerator WaitBoardMoving(float waitBoardMoving,Bubble root)
    {
        yield return new WaitForSeconds(waitBoardMoving);
        UpdateProccessListForSpecialBubble(root, _connectedList);
    }

	/// <summary>
	/// Pushes a neighbour twice along the direction from root to it, 0.03 s apart, then restores
	/// its original local position.
	/// </summary>
	private IEnumerator MoveTouchedBubble (Bubble root, Bubble touchedBubble) {
		Vector3 dir = touchedBubble.transform.position - root.transform.position;
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		Vector2 delta = _gameplayController.GetVelocity(angle);
		// A sixth of the controller's velocity for that angle, so the two pushes total a third of
		// one velocity step.
		delta = new Vector2 (delta.x/6, delta.y/6);
		Vector3 originalPosition = touchedBubble.transform.localPosition;
		touchedBubble.transform.localPosition = new Vector3 (touchedBubble.transform.localPosition.x + delta.x, touchedBubble.transform.localPosition.y + delta.y, touchedBubble.transform.localPosition.z);
		yield return new WaitForSeconds (0.03f);
		touchedBubble.transform.localPosition = new Vector3 (touchedBubble.transform.localPosition.x + delta.x, touchedBubble.transform.localPosition.y + delta.y, touchedBubble.transform.localPosition.z);
		yield return new WaitForSeconds (0.03f);
		// Restoring the saved position guarantees the nudge never leaves the bubble off its grid
		// cell.
		touchedBubble.transform.localPosition = originalPosition;
	}
	/// <summary>
	/// Checks the six surrounding cells (left, right, two above, two below) and links each occupied
	/// one both ways; the reverse link is only added when missing.
	/// </summary>
	private void SetBubbleLinks(Bubble bubble)
	{
		int x = bubble._positionX;
		int y = bubble._positionY;
		int foundX;
		int foundY;
		Bubble foundBubble = null;
		
		foundBubble = null;
		foundX = x - 1;
		// Same-row cells share the bubble's array row; only the column range is checked here.
		foundY = mapData.mapSizeY - y;
		if (foundX >= 0)
		{
			foundBubble = _bubblesArray [foundY, foundX];
			if (foundBubble != null)
			{
				bubble.linkedBubbles.Add(foundBubble);
				if (!foundBubble.linkedBubbles.Contains(bubble))
				{
					foundBubble.linkedBubbles.Add(bubble);
				}
			}
		}
		
		foundBubble = null;
		// Upper-left neighbour: column x - 1 when this row is not shifted, column x when it is
		// shifted right.
		foundX = x - (1 - (CheckLeftDisplacement(y) ? 0 : 1));
		foundY = mapData.mapSizeY - (y + 1);
		if (foundX >= 0 && foundY >= 0)
		{
			foundBubble = _bubblesArray [foundY, foundX];
			if (foundBubble != null)
			{
				bubble.linkedBubbles.Add(foundBubble);
				if (!foundBubble.linkedBubbles.Contains(bubble))
				{
					foundBubble.linkedBubbles.Add(bubble);
				}
			}
		}
		
		foundBubble = null;
		// Upper-right neighbour: column x when this row is not shifted, x + 1 when it is.
		foundX = x + (CheckLeftDisplacement(y) ? 0 : 1);
		foundY = mapData.mapSizeY - (y + 1);
		if (foundX < _bubbleEachRow && foundY >= 0)
		{
			foundBubble = _bubblesArray[foundY, foundX];
			if (foundBubble != null)
			{
				bubble.linkedBubbles.Add(foundBubble);
				if (!foundBubble.linkedBubbles.Contains(bubble))
				{
					foundBubble.linkedBubbles.Add(bubble);
				}
			}
		}
		
		foundBubble = null;
		foundX = x + 1;
		foundY = mapData.mapSizeY - y;
		if (foundX < _bubbleEachRow)
		{
			foundBubble = _bubblesArray [foundY, foundX];
			if (foundBubble != null)
			{
				bubble.linkedBubbles.Add(foundBubble);
				if (!foundBubble.linkedBubbles.Contains(bubble))
				{
					foundBubble.linkedBubbles.Add(bubble);
				}
			}
		}
		
		foundBubble = null;
		foundX = x + (CheckLeftDisplacement(y) ? 0 : 1);
		foundY = mapData.mapSizeY - (y - 1);
		// Rows below the bubble are bounded by lengthY, since the grid can grow downwards.
		if (foundX < _bubbleEachRow && foundY < lengthY)
		{
			foundBubble = _bubblesArray [foundY, foundX];
			if (foundBubble != null)
			{
				bubble.linkedBubbles.Add(foundBubble);
				if (!foundBubble.linkedBubbles.Contains(bubble))
				{
					foundBubble.linkedBubbles.Add(bubble);
				}
			}
		}
		
		foundBubble = null;
		foundX = x - (1 - (CheckLeftDisplacement(y) ? 0 : 1));
		foundY = mapData.mapSizeY - (y - 1);
		if (foundX >= 0 && foundY < lengthY)
		{
			foundBubble = _bubblesArray [foundY, foundX];
			if (foundBubble != null)
			{
				bubble.linkedBubbles.Add(foundBubble);
				if (!foundBubble.linkedBubbles.Contains(bubble))
				{
					foundBubble.linkedBubbles.Add(bubble);
				}
			}
		}
	}

	/// <summary>
	/// With isStartWithLeft true, row 4 returns true (no shift) and row 5 returns false (shifted
	/// half a radius right); false flips both.
	/// </summary>
	private bool CheckLeftDisplacement(int y) {
		return ((y %2 == 0) == mapData.isStartWithLeft);
	}
	
	/// <summary>
	/// Always zero, so it adds nothing to the board x in InitBubbleBoard.
	/// </summary>
	private float GetMapDisplacement() {
		return 0f;
	}
	/// <summary>
	/// Breadth-first flood fill from bubble over links into container; condition 0 follows
	/// same-colour matches, condition 1 follows every link. Callers must reset flags with
	/// ClearVisited first.
	/// </summary>
	private void GetConnectedBubble(Bubble bubble,List<Bubble> container, bool isCheckSecuredBubble,int times = -1 , int condition = 0, int counter = 0){
		List<Bubble> tempProcessList = new List<Bubble>();
		tempProcessList.Add(bubble);
		int currentIndex = 0;
	
		// tempProcessList doubles as the queue; currentIndex walks it, so bubbles appended during
		// the loop are processed in order.
		while (tempProcessList.Count > currentIndex) {
			Bubble current = tempProcessList [currentIndex];
			currentIndex++;
			current.isVisited = true;
			// isAddedToContainer keeps a bubble from being added twice when several fills share
			// one container.
			if (!current.isAddedToContainer) {
				if (!isCheckSecuredBubble) {
					if (bubble.rootDelay != null) {
						// For a match, each bubble's removal delay is its grid Manhattan distance
						// to the root: root at (5, 8) and current at (7, 7) give 2 + 1 = 3.
						current.dieDelayCount = Mathf.Abs( bubble.rootDelay._positionX - current._positionX) + Mathf.Abs (bubble.rootDelay._positionY - current._positionY);
						current.rootDelay = bubble.rootDelay;
					} else {
						current.dieDelayCount = Mathf.Abs( bubble._positionX - current._positionX) + Mathf.Abs (bubble._positionY - current._positionY);
						current.rootDelay = bubble;
					}
				}
				container.Add (current);
				current.isAddedToContainer = true;
			}
			Bubble linkedBubble = null;
			for (int i = 0; i < current.linkedBubbles.Count; i++) {
				linkedBubble = current.linkedBubbles [i];
				if (linkedBubble == null) {
					continue;
				}
				if (!linkedBubble.isVisited) {
					if (condition == 0) {
						// A plain neighbour joins when its ID equals current's, has no effect and
						// is not locked; a locked neighbour joins when its dataValue equals
						// current's ID.
						if ((current.ID == linkedBubble.ID && linkedBubble.effectID == 0 && !linkedBubble.IsLock()) || (current.ID == linkedBubble.dataValue && linkedBubble.IsLock())) {
							tempProcessList.Add (linkedBubble);
							linkedBubble.isVisited = true;
							continue;
						}
					}
					// Connectivity mode: every unvisited neighbour joins, used to find everything
					// still hanging from the top row.
					if(condition == 1){
						tempProcessList.Add (linkedBubble);
						linkedBubble.isVisited = true;
					}
				}
			}
		}
	}

    /// <summary>
    /// Picks the colour of a random bubble already on the board, retrying up to ten times while the
    /// pick is outside 0..3 or would extend a run of two or more.
    /// </summary>
    public override int GetRandomColor() {
		int result = -1;
		if (_bubbleList.Count > 0) {
			int time = 0;
			// E.g. lastColor 2 with lastColorCount 2: drawing 2 again retries; if ten tries still
			// yield 2 it is kept and the count becomes 3.
			while (result < 0 || result >= 4 || (lastColorCount >= 2 && result == lastColor)) {
				result = _bubbleList[UnityEngine.Random.Range(0, _bubbleList.Count)].ID;
				time ++;
				if (time >= 10) {
					break;
				}
			}
			// An out-of-range pick after ten tries falls back to 0; an empty board skips this and
			// returns -1.
			if (result < 0 || result >= 4) {
				result = 0;
			}
		}
		// Starts a new run at count 1 on a colour change, otherwise lengthens the current run.
		if (lastColor != result) {
			lastColor = result;
			lastColorCount = 1;
		} else {
			lastColorCount ++;
		}
		return result;
	}

	/// <summary>
	/// Order matters: pending match resolution and the win/lose check run first, then any board
	/// move, then flying-bubble collisions; map loading continues even before the game starts.
	/// </summary>
	void Update () {
		if (_gameplayController.gameStarted && !_gameplayController.gameEnded) {
			if (needUpdateBoard) {
				needUpdateBoard = false;
				UpdateProcessList();
				this.UpdateWinLose ();
			}
			// The first request slides the board; when needMovingBack was set by an overshoot
			// shift, the return leg runs instead. Both flags are cleared here and UpdateMoving
			// sets them again as needed.
			if (needUpdateMoving) { // NEU THAY DOI VI TRI BANG
				if (!needMovingBack) {
					UpdateBoardedBubbles ();
                    StartCoroutine(UpdateMoving(distance));
					_gameplayController.needUpdateArrowPosition = true;
				} else {
					MovingBack(distance);
				}
				needMovingBack = false;
				needUpdateMoving = false;
			}

			// Collisions are only tested while the controller holds flying bubbles.
			if (_gameplayController._flyingBubbles.Count > 0) {
				UpdateFlyingBubble ();
			}
		}
		// Keeps streaming map records until UpdateLoadingMap sets didFinishLoading.
		if (!didFinishLoading) {
			UpdateLoadingMap();
		}
	}

	/// <summary>
	/// Victory when the game manager's result equals its target; otherwise defeat once the
	/// controller reports no remaining chance.
	/// </summary>
	public override void UpdateWinLose(){

        if (GameManager.currentInstance.result == GameManager.currentInstance.targetPanda)
        {
            _gameplayController.AnnounceVictory();
        } else if (!_gameplayController.HasAnyChance())
        {
            _gameplayController.AnnounceDefeated();
        }
	
	}
	/// <summary>
	/// Creates up to bubbleCreatePerFrame bubbles from records laid out as [x, y, id, subID,
	/// dataValue], starting at currentLoadState.
	/// </summary>
	private void UpdateLoadingMap() {
		int currentIndex = currentLoadState;
		for (int i = 0; i < bubbleCreatePerFrame; i++) {
			int x = mapData.bubbleData [currentIndex + i] [0];
			int y = mapData.bubbleData [currentIndex + i] [1];
			int id = mapData.bubbleData [currentIndex + i] [2];
			int subID = mapData.bubbleData[currentIndex + i][3];
			int dataValue = mapData.bubbleData[currentIndex + i][4];

			// These listed IDs, in id or dataValue, are replaced by a random colour 0..3 (the
			// upper bound of the int Range is excluded).
			if (id == 27 || id == 28 || id == 50 || id == 52 || id == 53 || id == 54 ) {
				id = UnityEngine.Random.Range (0, 4);
			}
			if (dataValue == 27 || dataValue == 28 || dataValue == 50 || dataValue == 52 || dataValue == 53 || dataValue == 54 ) {
				dataValue = UnityEngine.Random.Range (0, 4);
			}

			Bubble newBubble = CreateBubbleAt (x, y, id, 0, subID, dataValue);
			// Assigned before currentLoadState advances, so each bubble's counterID ends up equal
			// to its record index.
			newBubble.counterID = currentLoadState;
			currentLoadState = currentIndex + i + 1;
			// After the last record the board is marked loaded and the lowest row is measured
			// once, so flying-bubble checks have a valid bound.
			if (currentLoadState > mapData.bubbleData.Count - 1) {
				didFinishLoading = true;
				UpdateBoardedBubbles ();
				break;
			}
		}
	}

	/// <summary>
	/// Scans grid rows from the bottom up and stops at the first occupied cell, copying its world y
	/// and row to the controller; an empty grid leaves only lowestBubblePos set to the board y.
	/// </summary>
	private void UpdateBoardedBubbles() {
		lowestBubblePos = boardTransform.position.y;
		Bubble tmpBubble = null;
		for (int y = lengthY -1; y >= 0; y--) {
			for (int x = 0; x < _bubbleEachRow; x++) {
				tmpBubble = _bubblesArray [y, x];
				if (tmpBubble != null) {
					lowestBubblePos = tmpBubble.transform.position.y;
					lowestBubbleY = tmpBubble._positionY;
					_gameplayController.LowestBubblePos = lowestBubblePos;
					_gameplayController.LowestBubblePosY = lowestBubbleY;
					return;
				}
			}
		}
	}
	/// <summary>
	/// Attaches at most one flying bubble per call; returning after AddFlyingBubble avoids
	/// iterating a list it has just removed an element from.
	/// </summary>
	private void UpdateFlyingBubble() {
		for (int i = 0; i < _gameplayController._flyingBubbles.Count; i++) {
			Bubble bubble = _gameplayController._flyingBubbles [i];
			if (bubble == null) {
				continue;
			}
			// Still too far below the lowest bubble to touch anything, so no test is needed.
			if (bubble.transform.position.y < lowestBubblePos - Bubble.BUBBLE_RADIUS) {
				continue;
			}
			// The board origin is the top row, so a bubble above it attaches straight to the top.
			if (bubble.transform.position.y > boardTransform.position.y) {
				AddFlyingBubble (bubble, null);
				return;
			}
			// Tests the position one velocity step ahead, so the contact is detected before the
			// bubble overlaps.
			Vector2 newPos = new Vector2(bubble.transform.position.x + bubble.velocity.x, bubble.transform.position.y + bubble.velocity.y);
			Bubble meetBubble = MeetAnyBubble (newPos, true, bubble);
			// Bounce bubbles have already redirected the velocity inside MeetAnyBubble and do not
			// catch the bubble.
			if (meetBubble != null && !meetBubble.IsABounce()) {
				isMeetAnyBubble = true;
				AddFlyingBubble (bubble, meetBubble);
				isMeetAnyBubble = false;
				return;
			}
		}
	}
	#endregion
	#region Process Removing Bubble
	/// <summary>
	/// Resolves the last attached bubble: builds matches, removes everything queued in
	/// _nextProcessList, drops bubbles cut off from the top row, then requests a board move and
	/// controller updates. Does nothing while _lastFlyingBubble is null.
	/// </summary>
	private void UpdateProcessList() {
		if ((_lastFlyingBubble != null) ) {
			// Plain colour ID 0..4 with no effect: flood-fill the same-colour group from the new
			// bubble.
			if ((_lastFlyingBubble.ID >= 0 && _lastFlyingBubble.ID < 5) && _lastFlyingBubble.effectID == 0) {
				_connectedList. Clear();
				_lastFlyingBubble.dieDelayCount = 0;
				_lastFlyingBubble.rootDelay = _lastFlyingBubble;
				ClearVisited (true);
				GetConnectedBubble(_lastFlyingBubble, _connectedList,false,-1);
                // Only a group of three or more is queued; smaller groups stay on the board.
                if (_connectedList.Count >= 3)
                {
                    float panProcessingTime = 0f;
					for (int i =0; i< _connectedList.Count;i++) {
						if (!_nextProcessList.Contains(_connectedList[i])) {
							_nextProcessList.Add(_connectedList[i]);
							if (_connectedList[i].subID == 51)
							{
								panProcessingTime +=0.6f;
							}
						}
                    }
					// Delay is 0.02 s per queued bubble plus 0.6 s per subID 51 bubble; e.g. five
					// queued, one of them subID 51, gives 0.1 + 0.6 = 0.7 s.
					movingDelay = _nextProcessList.Count * 0.02f + panProcessingTime;
					GameplayController.DROP_DELAY_TIME = _nextProcessList.Count * 0.02f + panProcessingTime;
                    StartCoroutine(_gameplayController.UpdateBottleStatus(_connectedList[0].ID, false));
                }
                _connectedList.Clear();
				_lastFlyingBubble = null;
			}   else if (_lastFlyingBubble.effectID == 16) {
				foreach (Bubble bubble in _lastFlyingBubble.linkedBubbles) {
					if(	_nextProcessList.Contains(bubble) ) {
						continue;
					}
					if (bubble.ID < 0 || bubble.ID >= 5) {
						continue;
					}
					_connectedList.Clear();
					bubble.dieDelayCount = 0;
					ClearVisited (true);
					GetConnectedBubble (bubble, _connectedList,false,-1);
					if (_connectedList.Count >= 2) {// toi thieu 2 phan tu
						for (int j =0; j< _connectedList.Count;j++) {
							if (!_nextProcessList.Contains(_connectedList[j])) {
								_nextProcessList.Add(_connectedList[j]);
							}
						}
					}
				}
				_lastFlyingBubble.dieDelayCount = 0;
				_lastFlyingBubble.rootDelay = _lastFlyingBubble;
				// The bubble itself is added after its neighbours' groups, so its removal delay
				// counts from itself.
				_nextProcessList.Add(_lastFlyingBubble);
				_lastFlyingBubble = null;
				// Requests another Update pass; with _lastFlyingBubble now null that pass only
				// reruns the win/lose check.
				needUpdateBoard = true;
			}
			#region

			// Runs for every resolved bubble, including effect bubbles whose effects already
			// filled the queue during attach.
			Bubble nextBubble = null;
			for (int i =0; i< _nextProcessList.Count;i++) {
				nextBubble = _nextProcessList[i];
				if (nextBubble == null) {
					continue;
				}
				// Locked bubbles first collect their chain partners into ChainList before they are
				// disconnected.
				if (nextBubble.IsLock()) {
					GetLockedChainList(nextBubble);
				}
				_bubbleList.Remove (nextBubble);
				_bubblesArray [mapData.mapSizeY - nextBubble._positionY, nextBubble._positionX] = null;
				if (nextBubble.dataValue == 26) {
					_gameplayController.lstQuestion.Remove (nextBubble);
				}
				if (nextBubble.subID == 51)
				{
					_gameplayController.AddRecuedPandaBubble();
				} else if (nextBubble.subID == 14)
				{
					_gameplayController.ReduedShootBubble ++;
				} else if (nextBubble.subID == 15) {
					_gameplayController.AddedShootBubble ++;
				}
				nextBubble.DisconnectBubble (true);
				_gameplayController.AddBubbleToKillList (nextBubble);

			}
			// A shot that killed anything extends the scoring streak; one that killed nothing
			// resets both scoring and drop streaks.
			if (_gameplayController.KillList.Count > 0) {
				_gameplayController.shootScoredCount ++;
            } else {
				_gameplayController.shootScoredCount = 0;
				_gameplayController.shootDropedCount = 0;
			}

			// Removing two or more bubbles can cut others loose, so a drop check is needed;
			// CollideKill can also set this flag.
			if (_nextProcessList.Count > 1) {
				needUpdateDrop = true;
			}
			_nextProcessList.Clear();
			if (needUpdateDrop) {
				needUpdateDrop = false;
				ClearVisited (true);
				List<Bubble> firstRowList = new List<Bubble>();
				// Marks everything reachable by links from the top grid row; any bubble left
				// unvisited has lost its support.
				for (int i = 0; i < _bubbleEachRow; i++) {
					nextBubble = _bubblesArray [0,i];
					if (nextBubble != null) {
						firstRowList.Add (nextBubble);
						this.GetConnectedBubble (nextBubble, firstRowList, true, -1, 1);
					}
				}
				
				List<Bubble> droppingList = new List<Bubble>();
				List<int> indexInBubbleList = new List<int>();
				// Walks the list from the end, so the collected indices are in descending order
				// and each RemoveAt below leaves the remaining indices valid.
				for (int i = _bubbleList.Count - 1; i >= 0; i--) {
					if (!_bubbleList[i].isVisited) {
                        indexInBubbleList.Add(i);
						droppingList.Add (_bubbleList[i]);
					}
				}
				if (droppingList.Count > 0) {
					// E.g. ten dropped bubbles give 0.4 s, which UpdateMoving later adds to its
					// wait before sliding the board.
					drop_time = droppingList.Count * 0.04f;
					_gameplayController.GiveComboReward(true, droppingList.Count);
					for (int i=0; i<droppingList.Count; i++) {
						nextBubble = droppingList[i];
                        _bubbleList.RemoveAt(indexInBubbleList[i]);
                        _bubblesArray [mapData.mapSizeY - nextBubble._positionY, nextBubble._positionX] = null;
						if (nextBubble.dataValue == 26) {
							_gameplayController.lstQuestion.Remove (nextBubble);
						}
						nextBubble.DisconnectBubble (false);
						if (nextBubble.subID == 51)
						{
							_gameplayController.AddRecuedPandaBubble();
						}
						_gameplayController.AddBubbleToDropList (nextBubble);
					}
                    _gameplayController.shootDropedCount ++;
                }				
			}
			#endregion
			// After any resolution the board repositions and the controller refreshes its bullet,
			// question bubbles and pending bubble list.
			needUpdateMoving = true;
			_gameplayController.needUpdateBullet = true;
			_gameplayController.NeedUpdateQuestionBubble = true;
            _gameplayController.NeedExecutingBubbleList = true;

        }
	}

	/// <summary>
	/// Clears the flood-fill marks on bubbles still in _bubbleList; with isReset false the
	/// container marks are kept.
	/// </summary>
	private void ClearVisited(bool isReset = true){
		for (int i=_bubbleList.Count -1;i>=0;i--) {
			_bubbleList[i].isVisited = false; 
			if (isReset) {
				_bubbleList[i].isAddedToContainer = false; 
			}
		}
	}

	/// <summary>
	/// Runs the effect chosen by root.effectID and sets the board-move and drop delays; effect
	/// processors call this again for special bubbles they hit, so effects chain.
	/// </summary>
	public void UpdateProccessListForSpecialBubble(Bubble root, List<Bubble> container, List<Bubble> checkList = null) {
		if (root == null) {
			return;
		}
		switch (root.effectID) {

			// Single effects add to the running delays, while most combined effects below
			// overwrite them.
			case 1://Fire +9
				movingDelay += 0.65f;
				GameplayController.DROP_DELAY_TIME += 0.55f;
				FireProcess(root,checkList);
				break;
			case 2: //Water 1 row+ 12
				movingDelay += 1.65f;
				GameplayController.DROP_DELAY_TIME += 1.55f;
				WaterProcess(root, root._positionY, root._positionY);
				break;
			// movingDelay is set before FireProcess so chained effects add to it, but
			// DROP_DELAY_TIME is set after, so anything they added is replaced by 2.4.
			case 3: // Fire&Water blast + 24
				movingDelay = 2.5f;
				FireProcess(root,checkList);
				GameplayController.DROP_DELAY_TIME = 2.4f;
				WaterProcess(root, root._positionY - 1, root._positionY + 1);
				break;
			case 4://Vine bubble  + 12
				movingDelay += 1.2f;
				GameplayController.DROP_DELAY_TIME += 1.2f;
				VineBubbleProcess (root, root._positionX, root._positionX, root._positionY +1, root._positionY + 6);
				break;
			case 5: // Fire vine
				movingDelay = 3f;
				GameplayController.DROP_DELAY_TIME = 2.2f;
				FireProcess(root,container);
				VineBubbleProcess(root, root._positionX-1, root._positionX+1, root._positionY + 1, root._positionY + 6);
				break;	
			case 6://WaterVine
				movingDelay = 3f;
				GameplayController.DROP_DELAY_TIME = 2.8f;
				WaterProcess(root, root._positionY - 1, root._positionY + 1);
				VineBubbleProcess(root, root._positionX - 1, root._positionX + 1, root._positionY + 1, root._positionY + 6);
				break;
			case 7://GIANT VINE
				movingDelay = 6f;
				GameplayController.DROP_DELAY_TIME = 4.5f;
				// Sweeps all twelve columns over the three rows above and below the root.
				VineBubbleProcess(root, 0, 11, root._positionY - 3, root._positionY + 3);
				break;
			case 8://Sun +7
				movingDelay ++;
				GameplayController.DROP_DELAY_TIME += 0.9f;
				SunBubbleProcess(root);
				break;
			case 9: // fire fire
				movingDelay = 1f;
				FireProcess(root,container);
				break;
			case 10://SUN + WATER
				movingDelay = 3.3f;
				GameplayController.DROP_DELAY_TIME = 3f;
				SunBubbleProcess(root);
				WaterProcess (root, root._positionY, root._positionY+1);
				break;
			case 11: // SUN + GIANT VINE
				movingDelay = 5.5f;
				GameplayController.DROP_DELAY_TIME = 5f;
				VineBubbleProcess(root, 0, 11, root._positionY - 3, root._positionY + 3);
				break;
			case 12: // SUN + VINE BUBBLE
				movingDelay = 2.5f;
				GameplayController.DROP_DELAY_TIME = 2.2f;
				SunBubbleProcess(root);
				VineBubbleProcess (root, root._positionX, root._positionX, root._positionY + 1, root._positionY + 6);
				break;
			case 13: // FIRE + VERTI SUN
				movingDelay = 6f;
				GameplayController.DROP_DELAY_TIME = 5.5f;
				FVSBubbleProcess(root);
				break;
			case 14: // WATER + VERTU SUN
				movingDelay = 6f;
				GameplayController.DROP_DELAY_TIME = 5.5f;
				WVSBubbleProcess(root);
				break;
			case 15: // GIANT VINE + VINE BUBBLE
				movingDelay = 7.5f;
				GameplayController.DROP_DELAY_TIME = 7.3f;
				VineBubbleProcess (root, 0, 11, root._positionY - 4, root._positionY + 4);
				break;
			default:
				break;
		}
		// The controller waits this long for effects to finish; with unknown effect IDs it just
		// receives the current movingDelay.
		_gameplayController.waitToFinishTime = movingDelay;
	}

	#endregion
	#region Fire
	/// <summary>
	/// Queues root and every removable bubble within two steps of it, giving each a delay that
	/// grows with column distance, and recursively fires any special bubble hit.
	/// </summary>
	private void FireProcess(Bubble root,List<Bubble> checkList = null) {
		if (root == null) {
			return;
		}
		_nextProcessList.Add(root);

		List<Bubble> tempProcessList  = new List<Bubble>();
		GetBubbleAround(root, tempProcessList,checkList,2);
		foreach (Bubble b in tempProcessList) {
			if (!_nextProcessList.Contains(b)) {
				// Plain bubbles caught by the blast get effectID -1, so they are not treated as
				// special below.
				b.effectID = b.effectID == 0? -1 : b.effectID;
				if (b != root) {
					if (root.rootDelay != null) {
					// E.g. root at column 5 with dieDelayCount 0 and no rootDelay, and a bubble at
					// column 7: 2 + 10 + 0 adds 12.
					b.dieDelayCount += Mathf.Abs( root.rootDelay._positionX - b._positionX) + 10 + root.dieDelayCount;
						b.rootDelay = root.rootDelay;
					} else {
						b.dieDelayCount += Mathf.Abs( root._positionX - b._positionX) + 10+ root.dieDelayCount;
						b.rootDelay = root;
					}
					// Special bubbles fire their own effect before being queued, so chained blasts
					// follow.
					if (b.effectID > 0 ){
						UpdateProccessListForSpecialBubble(b,_connectedList);
					}
				}
				b.isInSpecialList = true;
				_nextProcessList.Add(b);
				if (!root.linkedSpecialList.Contains(b) && b != root)
				{
					root.linkedSpecialList.Add(b);
				}
			}
		}
        tempProcessList.Clear();
    }
	/// <summary>
	/// Collects removable bubbles within times steps of root into container; times 0 collects
	/// nothing.
	/// </summary>
	private void GetBubbleAround(Bubble root, List<Bubble> container, List<Bubble> checkList,int times = -1 ) {
		if (times == 0) {
			return;
		}
		if (root == null) {
			return;
		}

		List<Vector2> lstPositionAround  = new List<Vector2>();
		UpdateAroundList (root._positionX, root._positionY, times, lstPositionAround, container, checkList,root);
	}
	/// <summary>
	/// Records the six neighbour cells of (x, y) that lie on the grid, then expands again from
	/// every recorded cell with one step less, so times 2 reaches neighbours of neighbours.
	/// </summary>
	private void UpdateAroundList (int x, int y, int times, List<Vector2> lstPositionAround, List<Bubble> container,List<Bubble> checkList, Bubble root) {
		if (times == 0) {
			return;
		}
		int foundX;
		int foundY;
		Vector2 tmp = Vector2.zero;
		foundX = x - 1;
		foundY = y;
		AddBubbleAround (foundX, foundY,container,checkList,root, lstPositionAround,tmp);
		
		foundX = x - (1 - (CheckLeftDisplacement(y) ? 0 : 1));
		foundY = y + 1;
		AddBubbleAround (foundX, foundY,container,checkList,root, lstPositionAround,tmp);
		
		foundX = x + (CheckLeftDisplacement(y) ? 0 : 1);
		foundY = y + 1;
		AddBubbleAround (foundX, foundY,container,checkList,root, lstPositionAround,tmp);
		
		foundX = x + 1;
		foundY = y;
		AddBubbleAround (foundX, foundY,container,checkList,root, lstPositionAround,tmp);
		
		foundX = x - (1 - (CheckLeftDisplacement(y) ? 0 : 1));
		foundY = y - 1;
		AddBubbleAround (foundX, foundY,container,checkList,root, lstPositionAround,tmp);
		
		foundX = x + (CheckLeftDisplacement(y) ? 0 : 1);
		foundY = y - 1;
		AddBubbleAround (foundX, foundY,container,checkList,root, lstPositionAround,tmp);
		
		// Iterates a copy because the recursive calls append to lstPositionAround.
		List<Vector2> clone_lstPosition = new List<Vector2>(lstPositionAround);
		foreach (Vector2 pos in clone_lstPosition) {
			UpdateAroundList(((int)pos.x),((int)pos.y),times - 1, lstPositionAround,container,checkList,root);
		}
		clone_lstPosition.Clear();
	}

	/// <summary>
	/// Adds the bubble at (x, y) if the cell is on the grid, not yet visited, occupied, not already
	/// collected and removable.
	/// </summary>
	private void AddBubbleAround(int x, int y, List<Bubble> container,List<Bubble> checkList, Bubble root, List<Vector2> lstPositionAround, Vector2 tmp){
		int foundX = x;
		int foundY = mapData.mapSizeY - y;
		
		// Cells outside the grid are not recorded, so the ring expansion never passes through
		// them.
		if (foundX < 0 || foundX >= _bubbleEachRow || foundY < 0 || foundY >= lengthY) {
			return;
		}
		
		tmp = new Vector2(x, y);
		if (lstPositionAround.Contains(tmp)) {
			return;
		} else {
			lstPositionAround.Add (tmp);
		}
		Bubble tmpBubble = _bubblesArray [foundY, x];
			if (tmpBubble != null && !container.Contains (tmpBubble) && CanRemovable (tmpBubble)) {
				container.Add (tmpBubble);
			}
	}
	#endregion
	#region Water
	/// <summary>
	/// Queues root and every removable bubble below effect 8 in rows fromRow..toRow across all
	/// columns, with an extra delay set by root's effect.
	/// </summary>
	private void WaterProcess(Bubble root,int fromRow, int toRow){
		if (root == null) {
			return;
		}
		_nextProcessList.Add (root);

		List<Bubble> tempProcessList = new List<Bubble> ();
		GetBubblesOnRows(root,tempProcessList,fromRow, toRow);
		foreach(Bubble b in tempProcessList) {
			if (b == null) {
				continue;
			}
			if (!_nextProcessList.Contains(b) && b != root) {
				b.isInSpecialList = true;
				switch (root.effectID) {
				case 2:
					b.dieDelayCount += 18 + root.dieDelayCount;
					break;
				case 3:
					b.dieDelayCount += 30 + root.dieDelayCount;
					break;
				case 6:
					b.dieDelayCount += 20 + root.dieDelayCount;
					break;
				case 10:
					// Effect 10 assigns the delay instead of adding to it, discarding the distance
					// that GetBubblesOnRows added.
					b.dieDelayCount = 50 + root.dieDelayCount;
					break;
				}
				// Special bubbles other than effect 2 fire their own effect, with a scratch
				// container that is then discarded.
				if (b.effectID > 0 && b.effectID != 2) {
					List<Bubble> tmp_bubbleList = new List<Bubble>();
					UpdateProccessListForSpecialBubble(b,tmp_bubbleList);
				}
				_nextProcessList.Add (b);
			}
		}
		root = null;
	}
	/// <summary>
	/// Scans whole rows by _positionY, skipping rows outside the grid, and gives each found bubble
	/// a Manhattan delay from the chain root.
	/// </summary>
	private void GetBubblesOnRows(Bubble root, List<Bubble> container, int fromRow, int toRow) {
		for (int i = fromRow; i <= toRow; i++) {
			int foundY = mapData.mapSizeY - i;
			if (foundY >= 0 && foundY < lengthY) {
				for (int j = 0; j < _bubbleEachRow; j++) {
					Bubble tmpBubble = _bubblesArray [foundY, j];
					// Bubbles with effect 8 or higher are never taken by a row sweep.
					if (tmpBubble != null && !container.Contains (tmpBubble) && CanRemovable (tmpBubble) && tmpBubble.effectID < 8) {
						if (root.rootDelay != null) {
							tmpBubble.dieDelayCount += Mathf.Abs(root.rootDelay._positionX - tmpBubble._positionX) + Mathf.Abs(root.rootDelay._positionY - tmpBubble._positionY);
							tmpBubble.rootDelay = root.rootDelay;
						} else {
							tmpBubble.dieDelayCount += Mathf.Abs(root._positionX - tmpBubble._positionX) + Mathf.Abs(root._positionY - tmpBubble._positionY);
							tmpBubble.rootDelay = root;
						}
						container.Add (tmpBubble);
					}
				}
			}
		}
	}
	#endregion
	#region Vine
	/// <summary>
	/// Queues root and the removable or special bubbles in the given column and row rectangle,
	/// adding a delay chosen by root's effect and firing each one's effect.
	/// </summary>
	public void VineBubbleProcess(Bubble root, int fromCol, int toCol, int fromRow, int toRow) {
		if (root == null) {
			return;
		}
		List<Bubble> tempProcessList = new List<Bubble> ();
		// Root goes first so it is queued before the bubbles it caught.
		tempProcessList.Add (root);
		GetBubbleByGrowedVine (root, tempProcessList,fromCol, toCol, fromRow, toRow);
		Bubble tmpBubble = null;
		for (int i =0;i<tempProcessList.Count;i++) {
			tmpBubble = tempProcessList[i];
			if (_nextProcessList.Contains (tmpBubble)) {
				continue;
			}
			// A bubble already queued by another effect is skipped, which stops chained effects
			// from looping back.
			if (CanRemovable (tmpBubble) || tmpBubble.effectID > 0) {
				if (tmpBubble != root) {
					switch (root.effectID) {
					case 4:
						tmpBubble.dieDelayCount += 12;
						break;
					case 5:
						tmpBubble.dieDelayCount += 32;
						break;
					case 12:
						tmpBubble.dieDelayCount += 30;
						break;
					case 7:
						tmpBubble.dieDelayCount += 80;
						break;
					case 6:
						tmpBubble.dieDelayCount += 40;
						break;
					case 11:
						tmpBubble.dieDelayCount += 85;
						break;
					case 15:
						tmpBubble.dieDelayCount += 110;
						break;
					default:
						break;
					}
				
					// Called for every caught bubble; plain ones fall to the default branch and
					// only refresh waitToFinishTime.
					UpdateProccessListForSpecialBubble (tmpBubble,_connectedList);
				}
				tmpBubble.isInSpecialList = true;
				_nextProcessList.Add (tmpBubble);
			}
		}
	}
	/// <summary>
	/// Collects every occupied cell in the rectangle, clamping columns to 0..11 and skipping rows
	/// outside the grid; removability is checked by the caller.
	/// </summary>
	private void GetBubbleByGrowedVine(Bubble root, List<Bubble> container, int fromCol, int toCol, int fromRow, int toRow){
		if (root == null) {
			return;
		}
		Bubble foundBubble = null;
		if (fromCol < 0) {
			fromCol = 0;
		}
		if (toCol >= _bubbleEachRow) {
			toCol = 11;
		}
		for (int i = fromCol; i <=toCol; i ++) {
			// Rows are _positionY values, so a range like y + 1..y + 6 reaches upwards towards the
			// top row.
			for (int j = fromRow; j <= toRow; j ++) {
				if (mapData.mapSizeY - j >= 0 && mapData.mapSizeY - j < lengthY) {
					foundBubble = _bubblesArray [mapData.mapSizeY - j, i];
					if (foundBubble != null) {
						this.AddToContainer (root, container, foundBubble);
					}
				}
			}
		}
	}
	/// <summary>
	/// Adds the Manhattan distance to the chain root, or to root when it has none, and adopts that
	/// chain root.
	/// </summary>
	private void AddToContainer(Bubble root, List<Bubble> container, Bubble b) {
		if (root.rootDelay != null) {
			b.dieDelayCount += Mathf.Abs( root.rootDelay._positionX - b._positionX) + Mathf.Abs (root.rootDelay._positionY - b._positionY);
			b.rootDelay = root.rootDelay;
		} else {
			b.dieDelayCount += Mathf.Abs( root._positionX - b._positionX) + Mathf.Abs (root._positionY - b._positionY);
			b.rootDelay = root;
		}
		container.Add (b);
	}
	#endregion
	#region Sun
	/// <summary>
	/// Queues root and its directly linked removable neighbours below effect 8; neighbours with
	/// KillID 0 get 6 more delay.
	/// </summary>
	public void SunBubbleProcess(Bubble root){
		if (root == null) {
			return;
		}
		_nextProcessList.Add (root);
		Bubble linkedBubble = null;
		for (int i = 0; i <	root.linkedBubbles.Count; i++) {
			linkedBubble = root.linkedBubbles[i];
			if (!_nextProcessList.Contains(linkedBubble) && CanRemovable(linkedBubble) && linkedBubble.effectID < 8) {
				// Does not recurse, so special neighbours are removed without firing their own
				// effects.
				if (linkedBubble.KillID == 0){
					linkedBubble.dieDelayCount += 6;
				}
				_nextProcessList.Add (linkedBubble);
			}
		}
	}
	#endregion
	#region Fire + verti Sun
	/// <summary>
	/// Queues every removable bubble in the seven rows around root; delay 70 + 5 per column runs
	/// from 70 at column 0 to 125 at column 11, a left-to-right sweep.
	/// </summary>
	public void FVSBubbleProcess(Bubble root){
		if (root == null) {
			return;
		}
		root.isInSpecialList = true;
		_nextProcessList.Add (root);
		for (int i = 0; i < _bubbleEachRow; i ++) {
			for (int j = root._positionY - 3; j <= root._positionY + 3; j ++) {
				if (mapData.mapSizeY - j >= 0 && mapData.mapSizeY - j < lengthY) {
					Bubble foundBubble = _bubblesArray [mapData.mapSizeY - j, i];
					if (foundBubble != null && !_nextProcessList.Contains (foundBubble) && CanRemovable (foundBubble)) {
						foundBubble.isInSpecialList = true;//lat roi Kill
						foundBubble.dieDelayCount += 70 + i * 5;
						_nextProcessList.Add (foundBubble);
					}
				}
			}
		}
	}
	/// <summary>
	/// Same band as FVSBubbleProcess but swept from the right: 70 + 4 * (11 - column) gives 70 at
	/// column 11 and 114 at column 0.
	/// </summary>
	public void WVSBubbleProcess(Bubble root){	
		if (root == null) {
			return;
		}
		root.isInSpecialList = true;
		_nextProcessList.Add (root);

		for (int i = 11; i >= 0; i --) {
			for (int j = root._positionY - 3; j <= root._positionY + 3; j ++) {
				if (mapData.mapSizeY - j >= 0 && mapData.mapSizeY - j < lengthY) {
					Bubble foundBubble = _bubblesArray [mapData.mapSizeY - j, i];
					if (foundBubble != null && !_nextProcessList.Contains (foundBubble) && CanRemovable (foundBubble)) {
						foundBubble.isInSpecialList = true;//lat roi Kill
						foundBubble.dieDelayCount += 70 + (11-i) * 4;
						_nextProcessList.Add (foundBubble);
					}
				}
			}
		}
	}
	#endregion
	#region Others
	/// <summary>
	/// Kills one bubble outside the queue and asks for a drop check; the check only runs in a later
	/// UpdateProcessList pass that has a last flying bubble.
	/// </summary>
	public void CollideKill(Bubble b){
		_nextProcessList.Remove (b);
		b.DisconnectBubble (true);
		StartCoroutine (b.Kill (Vector3.zero));
		needUpdateDrop = true;
	}
	/// <summary>
	/// Drops every bubble not already marked to kill, clearing each one from the list and grid and
	/// disconnecting it first.
	/// </summary>
	public override void DropEveryThing() {
		List<Bubble> tmpBubbleList= new List<Bubble>();
		for (int i=_bubbleList.Count-1;i>=0;i--) {
			if (_bubbleList [i].markedToKill == false) {
				tmpBubbleList.Add(_bubbleList[i]);
			}
		}
		if (tmpBubbleList.Count > 0) {
			for (int i = 0; i < tmpBubbleList.Count; i++) {
				_bubbleList.Remove (tmpBubbleList [i]);
				_bubblesArray [mapData.mapSizeY - tmpBubbleList [i]._positionY, tmpBubbleList [i]._positionX] = null;
				tmpBubbleList [i].DisconnectBubble (false);
				_gameplayController.AddBubbleToDropList (tmpBubbleList [i]);
			}
		}
	}
	#endregion
	//Update moving
	private IEnumerator UpdateMoving(float d = 0) {
		// With d 0 slides the board so the lowest row sits near the bottom limit, after a delay;
		// with d non-zero shifts it down by d and arranges a return by d, then requests a final
		// settle.
		isMoving = true;
		float timeDelay = 0f;
		if (d == 0) {
			float dest;
			// Rows spanned from top to lowest bubble plus one: if that height fills the play area,
			// the board is lowered to put the lowest row just above BotLimit, otherwise it rests
			// at TopLimit.
			if ((-lowestBubbleY + mapData.mapSizeY + 1) * (Bubble.BUBBLE_RADIUS + reduceY) >= GameplayController.TopLimit - GameplayController.BotLimit) {
				dest = (-lowestBubbleY + mapData.mapSizeY + 2) * (Bubble.BUBBLE_RADIUS + reduceY) + GameplayController.BotLimit;
			} else {
				dest = GameplayController.TopLimit;
			}
			float range = boardTransform.position.y - dest;
			if (range != 0) {
				// Drop animation time is added so the board waits for falling bubbles before
				// moving.
				if (needDelay) {
					movingDelay += drop_time;
				} else {
					movingDelay = 0f;
				}
				yield return new WaitForSeconds (movingDelay);
				drop_time = 0f;
				movingDelay = 0;
				// Steps by movingspeed per frame until within one step, then snaps exactly to dest
				// so no drift builds up.
				while (Mathf.Abs (range) > movingspeed) {
					float speed = (range > 0) ? -movingspeed : movingspeed;
					boardTransform.position = new Vector3 (boardTransform.position.x, boardTransform.position.y + speed, boardTransform.position.z);
					range = boardTransform.position.y - dest;
					yield return null;
				} 
				boardTransform.position = new Vector3 (boardTransform.position.x, dest, boardTransform.position.z);
				UpdateBoardedBubbles ();
			}
		} else {
			// Positive d moves the board down by d; MovingBack passes -d to reverse it.
			float range = d;
			float dest = boardTransform.position.y - range;
			// Frames needed times the current frame time: d 0.6 at speed 0.03 is 20 frames, about
			// 0.32 s at 0.016 s per frame.
			float movingBackTime = Mathf.Abs(d)/movingspeed*Time.deltaTime;
			// The outward shift blocks kills while it runs; the return leg instead extends the
			// drop delay and waits for pending effects plus 0.3 s.
			if (!isMovingBack) {
				GameplayController.WAIT_TO_KILL = true;
				timeDelay = 0f;
			} else {
				GameplayController.DROP_DELAY_TIME += movingBackTime+0.3f;
				timeDelay = movingDelay + 0.3f;
			}
			yield return new WaitForSeconds(timeDelay);
			while (Mathf.Abs (range) > movingspeed) {
				float speed = (range > 0)? -movingspeed : movingspeed;
				boardTransform.position = new Vector3 (boardTransform.position.x, boardTransform.position.y + speed, boardTransform.position.z);
				range = boardTransform.position.y - dest;
				yield return null;
			}
			if (!isMovingBack) {
				GameplayController.WAIT_TO_KILL = false;
			}
			boardTransform.position = new Vector3 (boardTransform.position.x, dest, boardTransform.position.z);
			// After the outward leg a return is requested; after the return, distance and delay
			// reset and the next request performs a normal settle.
			needMovingBack = (!isMovingBack)? true : false;
			if (!needMovingBack ) {
				distance = 0;
				movingDelay = 0;
			}
			needUpdateMoving = true;
			isMovingBack = false;
			UpdateBoardedBubbles ();
		}
		isMoving = false;
		// Releases the controller's shooting state once any move finishes.
		_gameplayController.isShooting = false;
	}
	/// <summary>
	/// Starts the return leg of an overshoot shift by reversing the same distance.
	/// </summary>
	private void MovingBack(float d) {
		isMovingBack = true;
		StartCoroutine (UpdateMoving(-d));
	}

	/// <summary>
	/// Returns the first board bubble, newest first, whose centre lies within the collide radius on
	/// both axes of pos, or null; with a root it also handles bouncing and repeated touches.
	/// </summary>
	public override Bubble MeetAnyBubble(Vector3 pos, bool transparentCheck = false, Bubble root = null) {
		List<Bubble> DestroyList = new List<Bubble>();
		// Anything below the lowest row by more than a collide radius cannot hit a bubble.
		if (pos.y < lowestBubblePos - (Bubble.BUBBLE_COLLIDE_RADIUS + reduceY)) {
			return null;
		}
		Bubble tmpBubble = null;
		for (int i = _bubbleList.Count - 1; i >= 0; i--) {
            tmpBubble = _bubbleList[i];
            if (tmpBubble == null) {
                continue;
            }
            // A square test on each axis, not a circle distance test.
            if (Mathf.Abs(tmpBubble.transform.position.y - pos.y) < Bubble.BUBBLE_COLLIDE_RADIUS) {
                if (Mathf.Abs(tmpBubble.transform.position.x - pos.x) < Bubble.BUBBLE_COLLIDE_RADIUS) {
                    if (root != null) {
                        // Bounce bubbles redirect the root's velocity and mark it bounced; the
                        // caller does not attach to them.
                        if (tmpBubble.IsABounce()) {
                            CalculateVelocity(root, tmpBubble);
                            root.isBounced = true;
                            return tmpBubble;
                        }

                        // Touching the same bubble as last time returns null, so a contact is
                        // reported only once per bubble in a row.
                        if (root.touchedBubble != null) {
                            if (root.touchedBubble == tmpBubble) {
                                return null;
                            } else {
                                root.touchedBubble = tmpBubble;
                            }
                        } else {
                            root.touchedBubble = tmpBubble;
                        }
                    }
                    return tmpBubble;
                }
            }
        }
        for (int i = 0; i < DestroyList.Count; i++) {
            _bubbleList.Remove(DestroyList[i]);
        }
        return null;
    }
    /// <summary>
    /// Sets a new velocity for root after it hits bounce bubble b: the six angled IDs reflect the
    /// heading around a 60 or 120 degree line, IDs 23 and 41 may flip x, and the rest flip y.
    /// </summary>
    private void CalculateVelocity(Bubble root, Bubble b)
    {
        float radius = 0.2f;
        float angleBubbleBounce = 0;
        float angleDifference = 0;
        float angFalling = 0;
        float angCaught = 0;
        float angGoing = 0;
        float angGo = 0;

        // Heading in degrees from the velocity, later shifted into 0..360.
        angGoing = Mathf.Atan2(root.velocity.y, root.velocity.x) * Mathf.Rad2Deg;
        Vector2 pos = new Vector2(root.transform.position.x, root.transform.position.y);

        // These six IDs are the angled bouncers; IDs 29, 33 and 42 use a 120 degree line and IDs
        // 30, 34 and 43 use a 60 degree line.
        if (b.ID == 29 || b.ID == 33 || b.ID == 42 || b.ID == 30 || b.ID == 34 || b.ID == 43) {
            angleBubbleBounce = 90f;
        }
        if (angleBubbleBounce != 0)
        {
             // Adds whole turns until the heading is non-negative, e.g. -30 becomes 330.
             for (; angGoing < 0; angGoing += 360f);
            if (b.ID == 42 || b.ID == 34)
            {
                // At column 0 or 10 of an odd row, if any 2D collider overlaps the bubble, it
                // attaches directly one row down at column 0 or 11 and keeps its velocity.
                if (b._positionX == 0 || b._positionX == 10)
                {
                    if (b._positionY % 2 == 1) {
                        if (Physics2D.OverlapCircle(pos, radius))
                        {
                        	AddFlyingBubble (root, b._positionX == 0? 0 : _bubbleEachRow - 1, b._positionY-1);
                        	return;
                        }
                    }

                }
            }
            // First bounce: only upward headings are reflected; a downward one keeps
            // angleDifference 0, which leaves the heading unchanged.
            if (!root.isBounced)
            {
                if (b.ID == 42 || b.ID == 33 || b.ID == 29)
                {
                    if (root.velocity.y > 0)
                    {
                        angleDifference = angGoing > 120f ? angGoing - 120f : 120f - angGoing;
                    }else{
                        Debug.Log("goc 120 - UN-CATCHED");
                    }
                } else
                  if(b.ID == 43 || b.ID == 30 || b.ID == 34)
                {
                    if (root.velocity.y > 0) {
                        angleDifference = angGoing > 60f ? angGoing - 60f : 60f - angGoing;
                    } else {
                        Debug.Log("goc 60 - UN-CATCHED");
                    }
                }
                // E.g. heading 90 against the 120 line: difference 30, angFalling 120, angCaught
                // 60, and 150 is not over 180, so the new heading is 150, the mirror of 90 about
                // 120.
                angFalling = 2 * (90f - angleDifference);
                angCaught = 180 - angFalling;
                angGo = angCaught + angGoing > 180f ? angGoing - angCaught : angGoing + angCaught;
                
                root.velocity = _gameplayController.GetVelocity(angGo);
            }
            else {

                // Bubbles that have already bounced use separate rules for rising and falling
                // headings against the same two lines.
                if (b.ID == 42 || b.ID == 33 || b.ID == 29)
                {
                    if (root.velocity.y < 0)
                    {
                        angleDifference = 300f - angGoing;
                        angFalling = 2 * (90f - angleDifference);
                        angCaught = 180 - angFalling;
                        angGo = angCaught + angGoing;
                    } else {
                        angleDifference = angGoing > 120f ? angGoing - 120f : 120f - angGoing;
                        angFalling = angleDifference < 90f ? 2 * (90 - angleDifference) : 2 * (angleDifference - 90);
                        angCaught = 180 - angFalling;
                        if (angGoing > 30f)
                        {
                            angGo = angCaught + angGoing > 180 ? angCaught + angGoing - 180 : angCaught + angGoing;
                        } else {
                            angGo = 360 - angCaught + angGoing;
                        }
                    }
                } else if (b.ID == 43 || b.ID == 30 || b.ID == 34){
                    if (root.velocity.y < 0) {
                        angleDifference = angGoing - 60;
                        angFalling = angleDifference > 90 ? 2 * (angleDifference - 90) : 2 * (90 - angleDifference);
                        angCaught = 180 - angFalling;
                        angGo = angCaught + angGoing;
                    } else {
                        angleDifference = angGoing > 60 ? angGoing - 60f : 60f - angGoing;
                        angFalling = angleDifference < 90f ? 2 * (90 - angleDifference) : 2 * (angleDifference - 90);
                        angCaught = 180 - angFalling;
                        if (angGoing < 150f) {
                            angGo = angCaught + angGoing;
                        } else {
                            angGo = 360 - angGoing + angCaught;
                        }
                    }
                }
                root.velocity = _gameplayController.GetVelocity(angGo);
            }
        } else {
            // IDs 23 and 41 flip horizontal speed when a collider overlaps; every other bouncer
            // reverses vertical speed.
            if (b.ID == 23 || b.ID == 41) {
                if (Physics2D.OverlapCircle(pos, radius)) {
                    root.velocity = new Vector2 (- root.velocity.x, root.velocity.y);
                    return;
                }
            }
            // --- Quong xuong ---
            root.velocity = new Vector2(root.velocity.x, -root.velocity.y);

        }
    }

    /// <summary>
    /// Angle between root's velocity and the perpendicular to the line joining bounce with its
    /// first linked Bounce 1 neighbour; -1 when bounce has no links.
    /// </summary>
    private float CalculateComingAngle (Bubble bounce, Bubble root) {
		// thanh tuong lai
		if (bounce.linkedBubbles.Count > 0) {
			Vector2 tmp = Vector2.zero;
			Vector2 perpendicular = Vector2.zero;
			for (int i = 0; i < bounce.linkedBubbles.Count; i++) {
				if (bounce.linkedBubbles[i] != bounce && bounce.linkedBubbles[i].Bounce == 1) {
					tmp = bounce.transform.position - bounce.linkedBubbles [i].transform.position;
					perpendicular = new Vector2 (tmp.y, - tmp.x);
					break;
				}
			}
			return Vector2.Angle (root.velocity, perpendicular);
		}
		return -1;
	}

	/// <summary>
	/// True when any bubble linked to bounce has ID 43.
	/// </summary>
	private bool HasBumper43Around(Bubble bounce) {
		if (bounce.linkedBubbles.Count > 0) {
            for (int i = 0; i < bounce.linkedBubbles.Count; i++) {
				if (bounce.linkedBubbles [i].ID == 43) {
					return true; 
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Removable means an ID below 10, ID 12, 13 or 26, or a locked bubble; effects skip all
	/// others.
	/// </summary>
	public bool CanRemovable (Bubble b) {
		if (b.ID < 10 || b.ID == 12 || b.ID == 13 || b.ID == 26 || b.IsLock()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Board-local cell position matching CreateBubbleAt, but at z -1.
	/// </summary>
	public override Vector3 IndexToPosition (int x, int y) {
		float posX = x * Bubble.BUBBLE_RADIUS + (CheckLeftDisplacement(y) ? 0 : 1) * Bubble.BUBBLE_RADIUS / 2;
		float posY = (y - mapData.mapSizeY) * (Bubble.BUBBLE_RADIUS + reduceY);
		return new Vector3 (posX, posY, -1);
	}

	/// <summary>
	/// Plays the death animation and sound on b, then after 0.9 s declares defeat.
	/// </summary>
	private IEnumerator ActiveDeath (Bubble b) {
		Animator animator = b.ShowingPart.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play ("DeathExplose");
		AudioClipManager.instance.DeathHit ();
		yield return zeroPointNine;
		_gameplayController.AnnounceDefeated ();
	}


	/// <summary>
	/// Walks outward from a locked bubble in both directions along the line chosen by Lock (1 row,
	/// 2 and 3 the two diagonals), adding matching chain bubbles to ChainList until each side hits
	/// a mismatch.
	/// </summary>
	public void GetLockedChainList(Bubble bubble) {
		int foundX;
		int foundY1;
		int foundY2;
		bool stop1 = false;
		bool stop2 = false;
		if (bubble.Lock == 1) {
			//kiem tra ngang
			foundX = bubble._positionX - 1;
			// foundY1 holds a column here, the right-hand scan, while foundX holds the left-hand
			// one.
			foundY1 = bubble._positionX + 1;
			// Both sides keep stepping until both leave the row; a side's stop flag keeps it from
			// adding after its first gap.
			while (foundX >= 0 || foundY1 < _bubbleEachRow ) {
				if (foundX >= 0) {
					Bubble tmpBubble = _bubblesArray[mapData.mapSizeY - bubble._positionY, foundX];
					if (tmpBubble != null && (tmpBubble.ID == 35 || tmpBubble.ID == 16) && !stop1) {
						bubble.ChainList.Add (tmpBubble);
					} else {
						stop1 = true;
					}
					foundX -= 1;
				}
				if (foundY1 < _bubbleEachRow) {
					Bubble tmpBubble = _bubblesArray[mapData.mapSizeY - bubble._positionY, foundY1];
					if (tmpBubble != null && (tmpBubble.ID == 38 || tmpBubble.ID == 16) && !stop2) {
						bubble.ChainList.Add (tmpBubble);
					} else {
						stop2 = true;
					}
					foundY1 += 1;
				}
			}
		} else if (bubble.Lock == 2) {
			//kiem tra cheo 1
			stop1 = false;
			stop2 = false;
			// Lock 2 scans up-right with foundX and down-left with foundX2, using the row offset
			// rule of SetBubbleLinks.
			foundX = bubble._positionX + ((CheckLeftDisplacement(bubble._positionY))? 0 : 1);
			int foundX2 = bubble._positionX - (1 - ((CheckLeftDisplacement(bubble._positionY))? 0 : 1));
			foundY1 = bubble._positionY + 1;
			foundY2 = bubble._positionY - 1;
			// The lower scan stops at row 1, since foundY2 must stay above 0; the upper scan stops
			// at the top row mapSizeY.
			while ((foundX < _bubbleEachRow && foundY1 <= mapData.mapSizeY) || (foundX2 >= 0 && foundY2 > 0 )) {
				if (foundX < _bubbleEachRow && foundY1 <= mapData.mapSizeY) {
					Bubble tmpBubble = _bubblesArray [mapData.mapSizeY - foundY1, foundX];
					if (tmpBubble != null && (tmpBubble.ID == 40 || tmpBubble.ID == 18) && !stop1) {
						bubble.ChainList.Add (tmpBubble);
					} else {
						stop1 = true;
					}
					// The column step uses the offset of the row just checked, matching the
					// upper-right neighbour rule.
					foundX += ((CheckLeftDisplacement(foundY1))? 0 : 1);
					foundY1 += 1;
				}
				if (foundX2 >= 0 && foundY2 > 0) {
					Bubble tmpBubble = _bubblesArray [mapData.mapSizeY - foundY2, foundX2];
					if (tmpBubble != null && (tmpBubble.ID == 37 || tmpBubble.ID == 18) && !stop2) {
						bubble.ChainList.Add (tmpBubble);
					} else {
						stop2 = true;
					}
					foundX2 -= (1 - ((CheckLeftDisplacement(foundY2))? 0 : 1));
					foundY2 -= 1;
				}
			}
		} else if (bubble.Lock == 3) {
			//kiem tra cheo 2
			stop1 = false;
			stop2 = false;
			// Lock 3 mirrors Lock 2: up-left with foundX and down-right with foundX2.
			foundX = bubble._positionX - (1 - ((CheckLeftDisplacement(bubble._positionY))? 0 : 1));
			int foundX2 = bubble._positionX + ((CheckLeftDisplacement(bubble._positionY))? 0 : 1);
			foundY1 = bubble._positionY + 1;
			foundY2 = bubble._positionY - 1;
			while ((foundX >= 0 && foundY1 <= mapData.mapSizeY) || (foundX2 < _bubbleEachRow && foundY2 > 0 )) {
				if (foundX >= 0 && foundY1 <= mapData.mapSizeY) {
					Bubble tmpBubble = _bubblesArray [mapData.mapSizeY - foundY1, foundX];
					if (tmpBubble != null && (tmpBubble.ID == 36 || tmpBubble.ID == 17) && !stop1) {
						bubble.ChainList.Add (tmpBubble);
					} else {
						stop1 = true;
					}
					foundX -= (1 - ((CheckLeftDisplacement(foundY1))? 0 : 1));
					foundY1 += 1;
				}
				if (foundX2 < _bubbleEachRow && foundY2 > 0) {
					Bubble tmpBubble = _bubblesArray [mapData.mapSizeY - foundY2, foundX2];
					if (tmpBubble != null && (tmpBubble.ID == 39 || tmpBubble.ID == 17) && !stop2) {
						bubble.ChainList.Add (tmpBubble);
					} else {
						stop2 = true;
					}
					foundX2 += ((CheckLeftDisplacement(foundY2))? 0 : 1);
					foundY2 -= 1;
				}
			}
		}
	}

	/// <summary>
	/// True while an UpdateMoving coroutine is running.
	/// </summary>
	public override bool IsMoving () {
		return isMoving;
	}
}
