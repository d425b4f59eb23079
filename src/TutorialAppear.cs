/// <summary>
/// The moment a tutorial shows; TutorialList.xml holds the integer values.
/// </summary>
public enum TutorialAppear
{
	levelStart = 0,
	laternIsFull = 1
}
