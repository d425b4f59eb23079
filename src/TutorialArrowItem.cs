/// <summary>
/// An arrow of a tutorial, pointing in its direction at a place on the screen.
/// </summary>
public class TutorialArrowItem
{
	public Direction direction;
	public string hudAnchor;
	public string hudSUIButtonOverride;
	public float xloc;
	public float yloc;
}
