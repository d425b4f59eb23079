/*
 * Holds one tutorial's settings. ShowTutorial shows it only when tutorialAppear matches and a
 * showOnce entry is unseen, aims the arrow by the first tutorialArrows entry, and fills a lantern
 * for each fill flag that is set.
 */
using System.Collections.Generic;

/// <summary>
/// One entry of TutorialList.xml, as MapData.LoadTutorial reads it.
/// </summary>
public class TutorialItem
{
	public int world;
	public int level;
	public string text;
	public bool disableGameInput;
	public DismissMethod dismissMethod;
	public TutorialAppear tutorialAppear;
	public bool showOnce;
	public bool fillBomb;
	public bool fillSnake;
	public bool fillHorz;
	public bool fillFirework;
	public string useArtPrefab;
	public float xloc;
	public float yloc;
	public List<TutorialArrowItem> tutorialArrows;
}
