/// <summary>
/// The moment a tutorial shows: the level's start, or after a lantern is used (Bottle asks);
/// TutorialList.xml holds the integer values.
/// </summary>
public enum TutorialAppear
{
	levelStart = 0,
	laternIsFull = 1
}
