/*
 * Holds one level's settings, read from XML text assets in Resources, plus an optional tutorial
 * definition. LoadData and LoadTutorial both turn a running level number into a world and a level
 * from 1 to 10, then read the matching XML. LoadEndlessMapData only resets two fields for endless
 * play. Attributes go through int, bool and float Parse, so a missing or malformed attribute
 * throws rather than defaulting.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

public class MapData
{
    public bool isStartWithLeft;
    public int[] targets;
    public int moves;
    public int mapSizeY;
    public float bombFill;
    public float horzFill;
    public float snakeFill;
    public float fireFill;
    public int forcedFirstBubble;
    public int forcedSecondBubble;
    public int target;
    public List<int[]> bubbleData;
    private List<int> listY;
    public TutorialItem tutorial;

    public void LoadTutorial(int level)
    {
        // There are ten levels per world, numbered 1 to 10. Level 23 gives world 3, level 3. Level
        // 10 first gives world 2, level 0, which is remapped to world 1, level 10.
        int world = level / 10 + 1;
        int mlevel = level % 10;
        if (mlevel == 0)
        {
            world--;
            mlevel = 10;
        }

        // Resources.Load returns null when the asset is absent, and that fails at textAsset.text.
        TextAsset textAsset = (TextAsset)Resources.Load("TutorialList", typeof(TextAsset));

        XDocument xmlDoc = XDocument.Parse(textAsset.text);
        XElement xTiles = xmlDoc.Element("TutorialList");

        // Only the first Tutorial element matching world and level is used; if none matches,
        // tutorial keeps whatever it held before.
        foreach (XElement xTile in xTiles.Elements("Tutorial"))
        {
            int tworld = int.Parse((string)xTile.Attribute("world"));
            int tlevel = int.Parse((string)xTile.Attribute("level"));
            if (tworld == world && tlevel == mlevel)
            {
                tutorial = new TutorialItem();
                tutorial.disableGameInput = bool.Parse((string)xTile.Attribute("disableGameInput"));
                tutorial.dismissMethod = (DismissMethod)int.Parse((string)xTile.Attribute("dismissMethod"));
                tutorial.fillBomb = bool.Parse((string)xTile.Attribute("fillBomb"));
                tutorial.fillSnake = bool.Parse((string)xTile.Attribute("fillSnake"));
                tutorial.fillHorz = bool.Parse((string)xTile.Attribute("fillHorz"));
                tutorial.fillFirework = bool.Parse((string)xTile.Attribute("fillFirework"));
                tutorial.level = tlevel;
                // The XML attribute read here is named showsOnce, not showOnce.
                tutorial.showOnce = bool.Parse((string)xTile.Attribute("showsOnce"));
                tutorial.text = (string)xTile.Attribute("text");
                tutorial.tutorialAppear = (TutorialAppear)int.Parse((string)xTile.Attribute("tutorialAppear"));
                List<TutorialArrowItem> tutorialArrows = new List<TutorialArrowItem>();
                foreach (XElement xTutorialArrow in xTile.Elements("TutorialArrow"))
                {
                    TutorialArrowItem tutorialArrow = new TutorialArrowItem();
                    tutorialArrow.direction = (Direction)int.Parse((string)xTutorialArrow.Attribute("direction"));
                    tutorialArrow.hudAnchor = (string)xTutorialArrow.Attribute("HUDAnchor");
                    tutorialArrow.hudSUIButtonOverride = (string)xTutorialArrow.Attribute("HUDSUIButtonOverride");
                    // Invariant culture keeps '.' as the decimal separator whatever the device
                    // locale.
                    tutorialArrow.xloc = float.Parse((string)xTutorialArrow.Attribute("xloc"), CultureInfo.InvariantCulture);
                    tutorialArrow.yloc = float.Parse((string)xTutorialArrow.Attribute("yloc"), CultureInfo.InvariantCulture);
                    tutorialArrows.Add(tutorialArrow);
                }
                tutorial.tutorialArrows = tutorialArrows;
                tutorial.useArtPrefab = (string)xTile.Attribute("useArtPrefab");
                tutorial.world = tworld;
                tutorial.xloc = float.Parse((string)xTile.Attribute("xloc"), CultureInfo.InvariantCulture);
                tutorial.yloc = float.Parse((string)xTile.Attribute("yloc"), CultureInfo.InvariantCulture);
                break;
            }
        }
    }

    public void LoadData(int level)
    {
        int world = level / 10 + 1;
        int mlevel = level % 10;
        if (mlevel == 0)
        {
            world--;
            mlevel = 10;
        }

        // The path is levels/Level_<world>_<level>, so level 23 loads levels/Level_3_3.
        TextAsset textAsset = (TextAsset)Resources.Load("levels/Level_" + world + "_" + mlevel, typeof(TextAsset));

        XDocument xmlDoc = XDocument.Parse(textAsset.text);
        XElement xTiles = xmlDoc.Element("Level");

        isStartWithLeft = true;
        // targets holds the star1, star2 and star3 thresholds in that order.
        targets = new int[3];
        targets[0] = int.Parse((string)xTiles.Attribute("star1"));
        targets[1] = int.Parse((string)xTiles.Attribute("star2"));
        targets[2] = int.Parse((string)xTiles.Attribute("star3"));
        moves = int.Parse((string)xTiles.Attribute("remainingBubble"));
        bombFill = float.Parse((string)xTiles.Attribute("bombFill"), CultureInfo.InvariantCulture);
        horzFill = float.Parse((string)xTiles.Attribute("horzFill"), CultureInfo.InvariantCulture);
        snakeFill = float.Parse((string)xTiles.Attribute("snakeFill"), CultureInfo.InvariantCulture);
        fireFill = float.Parse((string)xTiles.Attribute("fireFill"), CultureInfo.InvariantCulture);
        forcedFirstBubble = int.Parse((string)xTiles.Attribute("forcedFirstBubble"));
        // Values outside 0 to 4 are replaced by Random.Range(0, 4), whose int form returns 0, 1, 2
        // or 3.
        if (forcedFirstBubble < 0 || forcedFirstBubble > 4) 
        {
            forcedFirstBubble = Random.Range(0, 4);
        }
        
        forcedSecondBubble = int.Parse((string)xTiles.Attribute("forcedSecondBubble"));
        if (forcedSecondBubble < 0 || forcedSecondBubble > 4)
        {
            forcedSecondBubble = Random.Range(0, 4);
        }
        
        bubbleData = new List<int[]>();
        foreach (XElement xTile in xTiles.Elements("Bubble"))
        {
            int typeID = int.Parse((string)xTile.Attribute("typeID"));
            int subType = int.Parse((string)xTile.Attribute("normalBubbleSubType"));
            int gridX = int.Parse((string)xTile.Attribute("grid_x"));
            int gridY = int.Parse((string)xTile.Attribute("grid_y"));
            int dataValue = int.Parse((string)xTile.Attribute("dataValue"));
            // target and mapSizeY are only raised here and are not reset by LoadData, so they
            // build on whatever this instance held before.
            if (subType == 51) target++;
            if (gridY > mapSizeY) { mapSizeY = gridY; }
            // Each entry is positional as {gridX, gridY, typeID, subType, dataValue}, and readers
            // must index in this order.
            bubbleData.Add(new[] { gridX, gridY, typeID, subType, dataValue });
        }


    }

    public void LoadEndlessMapData()
    {
        // Only these two fields change; targets, moves, bubbleData and the rest keep what an
        // earlier load left.
        isStartWithLeft = false;

        mapSizeY = 0;
    }
}
