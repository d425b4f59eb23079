/*
 * Holds bubble sprites and help data, and exposes the most recently enabled instance through a
 * static getter that returns colour sprites for ids 0 to 4.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    public Sprite[] BubbleSprites;
    
    public static SpriteManager _instance;

    public string[] descs = new string[] { string.Empty, "Extends your aim, which gives you expert accuracy", "Lets you see an extra bubble in your queue", string.Empty, string.Empty, "Water washes away an entire row of bubbles!", "Fire explodes when you throw it!", "Sun shoots rays in 3 directions!", "The Vine grows up when you throw it!" };

    public Sprite[] LeafActiveSprites;
    
    
    public Sprite[] helps;

    void OnEnable()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        // Clears the static reference whichever instance it points to at that moment.
        _instance = null;
    }

    Sprite GetSpriteWithID(int id, int arg)
    {
        // The arg value is ignored, and any id outside 0 to 4 returns null.
        if (id >= 0 && id <= 4)
        {
            return BubbleSprites[id];
        }
        return null;
    }

    public static Sprite GetSprite(int id, int arg1)
    {
        if (_instance != null) {
            return _instance.GetSpriteWithID(id, arg1);
        }
        return null;
    }
}
