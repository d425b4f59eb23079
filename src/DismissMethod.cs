/// <summary>
/// How a tutorial goes away, beside a tap; TutorialList.xml holds the integer values.
/// </summary>
public enum DismissMethod
{
	tap = 0,
	useLantern = 1,
	buyLantern = 2
}
