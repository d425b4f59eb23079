/// <summary>
/// Where a tutorial arrow points; TutorialList.xml holds the integer values.
/// </summary>
public enum Direction
{
	up = 0,
	down = 1,
	left = 2,
	right = 3
}
