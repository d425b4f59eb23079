/// <summary>
/// How a tutorial goes away; TutorialList.xml holds the integer values.
/// </summary>
public enum DismissMethod
{
	tapAnywhere = 0,
	tapLantern = 1
}
