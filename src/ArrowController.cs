using UnityEngine;

/// <summary>
/// The shooter's aim: turns a tap into the angle from the shooter to the touch (anglee), refuses
/// angles that point down, and asks GameplayController to shoot. A tap on the waiting bubble swaps it
/// instead, and a tap while a bubble flies is a punch at that place (punchPosition). The aim guide's
/// dots follow the angle off the walls up to the first bubble; without the super aim only the first few.
/// </summary>
public class ArrowController : MonoBehaviour
{
	public static float anglee = 90f;
	public static Vector3 punchPosition;

	public GameplayController gameplayController;
	public Transform arrow;
	public float minAngle = 10f;
	public float maxAngle = 170f;
	public Transform[] dots;
	private const int GUIDE_DOTS = 4;

	void Update()
	{
		DrawGuide();
		if (!Input.GetMouseButtonUp(0) || !gameplayController.gameStarted || gameplayController.gameEnded || gameplayController.gamePaused)
		{
			return;
		}
		Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		touch.z = 0;
		if (gameplayController.TapWaitingBubble(touch))
		{
			return;
		}
		float angle = Mathf.Atan2(touch.y - transform.position.y, touch.x - transform.position.x) * Mathf.Rad2Deg;
		if (angle < minAngle || angle > maxAngle)
		{
			return;
		}
		anglee = angle;
		if (gameplayController._flyingBubbles.Count > 0)
		{
			punchPosition = touch;
			return;
		}
		arrow.eulerAngles = new Vector3(0, 0, angle - 90f);
		gameplayController.ShootBubble(angle);
	}

	private void DrawGuide()
	{
		Vector3 position = transform.position;
		Vector2 step = gameplayController.GetVelocity(anglee) * 2f;
		int shown = gameplayController.IsSuperAim ? dots.Length : GUIDE_DOTS;
		bool blocked = !gameplayController.gameStarted || gameplayController.gameEnded;
		for (int i = 0; i < dots.Length; i++)
		{
			position += (Vector3)step;
			float bound = Bubble.BUBBLE_RADIUS / 2f;
			if (position.x < GameplayController.LeftWall + bound || position.x > GameplayController.RightWall - bound)
			{
				step.x = -step.x;
				position.x = Mathf.Clamp(position.x, GameplayController.LeftWall + bound, GameplayController.RightWall - bound);
			}
			blocked = blocked || i >= shown || gameplayController._bubbleBoard.MeetAnyBubble(position) != null;
			dots[i].position = position;
			dots[i].gameObject.SetActive(!blocked);
		}
	}
}
