/*
 * Turns numeric bubble ids into prefabs and serves tutorial text. Every public method is static,
 * forwards to the single registered instance, and returns null while none is registered. GetPrefab
 * maps colour ids to colour prefabs and special ids to their fixed prefabs. Lock, chain and bumper
 * ids map to a shared prefab that is rotated to 0, -60 or 60 degrees before it is returned. Ids
 * with no case get a random colour, which is also written back through newColorID. GetTutorialText
 * looks up a public field by its name with reflection and returns its string value.
 */
using UnityEngine;
using System;

public class BubblePrefabManager : MonoBehaviour
{
    public GameObject ComboPrefab;
    /// <summary>
    /// Needs at least five slots for ids 0 to 4. Random picks use only slots 0 to 3, and slot 0 is
    /// the fallback when a requested colour slot is empty.
    /// </summary>
    public GameObject[] NormalBubblePrefabs;
    public GameObject    KidPrefab;
    public GameObject    DogPrefab;
    public GameObject PlusPrefab;
    public GameObject    CoinPrefab;

    public GameObject    Question;

    /// <summary>
    /// Only slot 2 is read, for id 13, so the array needs at least three entries.
    /// </summary>
    public GameObject[]  SpecialPrefabs;
    /// <summary>
    /// Slots 0, 1 and 2 each serve three ids, turned to 0, -60 and 60 degrees: 22/29/30, 23/33/34
    /// and 41/42/43.
    /// </summary>
    public GameObject[] BumperPrefabs;
    public GameObject BombPrefab;
    public GameObject rainbowPrefab;

    /// <summary>
    /// Each lock prefab serves three consecutive ids, turned to 0, -60 and 60 degrees in that
    /// order: 19/20/21, 44/45/46 and 47/48/49.
    /// </summary>
    public GameObject lock19Prefab,  lock44Prefab,   lock47Prefab;
    /// <summary>
    /// Chains follow the same pattern as locks: 16/17/18, 35/36/37 and 38/39/40 map to 0, -60 and
    /// 60 degrees.
    /// </summary>
    public GameObject chain16Prefab, chain35Prefab,  chain38Prefab;

    public GameObject metalPrefab;
    public GameObject spikePrefab;
    public GameObject icePrefab;

    public GameObject firePrefab;
    public GameObject waterPrefab;
    public GameObject leafPrefab;
    public GameObject sunPrefab;

    public GameObject dragonEffect;
    public GameObject dragonEgg;
    public GameObject scoredTextPrefab;

    public static BubblePrefabManager _instance;

    public  int colorWarp;





    /// <summary>
    /// These are public fields, so values saved on the component in the scene replace these
    /// initializers at run time. GetTutorialText finds each one by its exact field name, so
    /// renaming a field breaks any caller that passes the old name.
    /// </summary>
    public string tutorial_1_1_1 = "Tab where you want to throw!";
    public string tutorial_1_1_2 = "Match 3 Bubbles of the same color to pop!";
    public string tutorial_1_1_3 = string.Empty;

    public string tutorial_1_2_1 = "Tab Play to start a level";
    public string tutorial_1_2_2 = "Rescue all the kits to win";
    public string tutorial_1_2_3 = "Complete the level before you run out of bubbles";

    public string tutorial_1_3_1 = "Tab here to switch bubbles!";
    public string tutorial_1_4_1 = "Bounce off walls to make skill shots!";

    public string tutorial_1_5_1 = "Fill landterns by popping or dropping bubbles of that color!";
    public string tutorial_1_5_2 = "Tab the landtern to active Fire!";
    public string tutorial_1_5_3 = "Fire explodes when it lands!";
    public string tutorial_1_6_1 = "Fire explode when popped!";

    public string tutorial_1_7_1 = "Tab an empty landtern to fill it instantly!";
    public string tutorial_1_7_2 = "You can refill landtern with coins.";

    public string tutorial_1_8_1 = "The Vine grow up when you throw it!";
    public string tutorial_1_8_2 = "Tab the landtern to active Vine!";
    public string tutorial_1_9_1 = "The Vine clears bubbles when popped!";

    public string tutorial_1_10_1 = "Combine landterns to create a Combo Blast!";
    public string tutorial_1_10_2 = "Combo Blast pop more bubbles!";

    // === special bubble ===
    public string tutorial_2_1_1 = "Metal Bubbles cannot be matched. Drop them by popping bubbles around them!";

    public string tutorial_2_2_1 = "Rainbow Bubble can be matched with any color!";

    public string tutorial_2_3_1 = "The Super Aim gives you more precise aiming, even off wall bounces!";
    public string tutorial_2_3_2 = "The Super Aim gives you more precise aiming, even off wall bounces!";

    public string tutorial_2_4_1 = string.Empty;
    public string tutorial_2_4_2 = "The Super Swap lets you see the next 3 bubbles and swap between them!";

    public string tutorial_2_5_1 = "Water washes away an entire row of bubbles!";
    public string tutorial_2_5_2 = "Tab the landtern to active Water!";
    public string tutorial_2_6_1 = "Water washes away an entire row of bubbles when popped!";

    public string tutorial_2_7_1 = "The more landterns you combine, the bigger the blast!";
    public string tutorial_2_7_2 = "Combine landterns to create a Super Combo Blast!";
    public string tutorial_2_7_3 = "The more landterns you combine, the bigger the blast!";

    public string tutorial_2_8_1 = "Sun shoots rays in 3 directions!";
    public string tutorial_2_8_2 = "Tab the lantern to active Sun!";

    public string tutorial_2_10_1 = "Combine all landterns to create an Ultra Combo Blast!";

    public string tutorial_3_1_1 = "Pop bubbles next to a Frozen Bubble to thaw its ice layer!";

    public string tutorial_3_2_1 = "Unleash the Eagle Bubbles to destroy 9 bubble rows!";

    public string tutorial_4_1_1 = "Avoid Spike Bubbles - They will pop any unmatched bubbles that touch them!";

    public string tutorial_5_1_1 = "Bumper bubbles bounce away bubbles that come their way";

    public string tutorial_6_1_1 = "The Morph Bubbles change color every move!";

    public string tutorial_7_1_1 = "Pop the bubble with the lock on it to break the chain!";
    public string tutorial_7_1_2 = "Remember to use landterns! They can help you break locks!";

    public string tutorial_8_1_1 = "Don't pop the Badboon bubble or he will steal 2 of your supply bubbles!";

    public string tutorial_9_1_1 = "Pop the + Bubble to get 2 more supply bubbles!";

    public string tutorial_10_1_1 = "Don't pop the Death Bubbles or it's round over!";
    public string tutorial_10_2_1 = string.Empty;

    public string tutorial_13_1_1 = string.Empty;

    public string tutorial_15_1_1 = string.Empty;

    public string tutorial_17_1_1 = string.Empty;
    public string tutorial_17_2_1 = string.Empty;

    public string tutorial_18_10_1 = string.Empty;

    void Awake() {
        // Only the first manager registers; a later one leaves _instance unchanged but still runs
        // the colorWarp draw below.
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad (this);
        }
        // The int overload of Range excludes its upper bound, so colorWarp is 0 to 9. It is drawn
        // again on every Awake.
        colorWarp = UnityEngine.Random.Range(0, 10);
    }

    void OnDestroy()
    {
        // Only the registered instance clears _instance; after that the static getters return null
        // until another instance registers.
        if (_instance == this) _instance = null;
    }

    /// <summary>
    /// Ids with no case, such as 14, 24, 25, 31 or 32, or any negative id, fall to default and get
    /// a random colour written to newColorID. Every other case leaves newColorID as the caller
    /// passed it.
    /// </summary>
    GameObject GetBubbleWithID(int id, ref int newColorID)
    {
        GameObject prefab = null;

        switch (id)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            {
                // For ids 0 to 4, id % 5 equals id, so id 3 reads slot 3.
                int colorIndex = id % 5;
                prefab =   NormalBubblePrefabs[colorIndex];
                // When this falls back to slot 0, newColorID is not updated to match.
                if (prefab == null)
                {
                    prefab = NormalBubblePrefabs[0];
                }
                break;
            }
            case 5:
                prefab =   firePrefab;
                break;
            case 6:
                prefab =   waterPrefab;
                break;
            case 7:
                prefab =   leafPrefab;
                break;
            case 8:
                prefab =   sunPrefab;
                break;
            case 9:
                prefab =   rainbowPrefab;
                break;
            case 10:
                prefab =   metalPrefab;
                break;
            case 11:
                prefab =   spikePrefab;
                break;
            case 12:
                prefab =   icePrefab;
                break;
            case 13:
                // SpecialPrefabs must have at least three entries, or this throws
                // IndexOutOfRangeException.
                prefab =   SpecialPrefabs[2];
                break;

            case 15:
                prefab =   dragonEgg;
                break;
            case 16:
                prefab =   chain16Prefab;
                // The rotation is written onto the referenced prefab object itself, so it carries
                // over to whatever is later created from it. That is why every id that shares a
                // prefab sets its own angle, including 0: otherwise a previous -60 or 60 would
                // linger.
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 17:
                prefab =   chain16Prefab;
                // For example, id 17 turns chain16Prefab to -60 degrees, and a later id 16 turns
                // it back to 0.
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 18:
                prefab =   chain16Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 35:
                prefab =   chain35Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 38:
                prefab =   chain38Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            // lock
            case 19:
                prefab =   lock19Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 44:
                prefab =   lock44Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 47:
                prefab =   lock47Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 40:
                prefab =   chain38Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 36:
                prefab =   chain35Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 21:
                prefab =   lock19Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 46:
                prefab =   lock44Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 49:
                prefab =   lock47Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 20:
                prefab =   lock19Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 48:
                prefab =   lock47Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 45:
                prefab =   lock44Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 37:
                prefab =   chain35Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 39:
                prefab =   chain38Prefab;
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 22:
                prefab =   BumperPrefabs[0];
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 23:
                prefab =   BumperPrefabs[1];
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 29:
                prefab =   BumperPrefabs[0];
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 30:
                prefab =   BumperPrefabs[0];
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 33:
                prefab =   BumperPrefabs[1];
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 34:
                prefab =   BumperPrefabs[1];
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 41:
                prefab =   BumperPrefabs[2];
                prefab.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 42:
                prefab =   BumperPrefabs[2];
                prefab.transform.eulerAngles = new Vector3(0, 0, -60);
                break;
            case 43:
                prefab =   BumperPrefabs[2];
                prefab.transform.eulerAngles = new Vector3(0, 0, 60);
                break;
            case 26:
                // No rotation is set here, so the Question prefab keeps whatever rotation it
                // already has.
                prefab =   Question;
                break;
            case 27:
            case 28:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
                // Range(0, 4) gives 0 to 3, so slot 4 is never picked here, and newColorID keeps
                // the value the caller passed in.
                prefab =   NormalBubblePrefabs[UnityEngine.Random.Range(0, 4)];
                break;
            case 100:
                prefab =   KidPrefab;
                break;
            case 156:
                prefab =   dragonEffect;
                break;
            case 157:
                prefab =   scoredTextPrefab;
                break;
            case 200:
                prefab =   DogPrefab;
                break;
            case 300:
                prefab =   PlusPrefab;
                break;
            default:
            {
                // Writes the picked colour index back to the caller. For example, colorIndex = 2
                // leaves newColorID = 2 and the prefab is NormalBubblePrefabs[2].
                int colorIndex = UnityEngine.Random.Range(0, 4);
                prefab = NormalBubblePrefabs[colorIndex];
                newColorID = colorIndex;
                break;
            }
        }
        return prefab;
    }

    /// <summary>
    /// Returns null when no instance is registered. newColorID changes only for ids that reach the
    /// default case.
    /// </summary>
    public static GameObject GetPrefab(int id, ref int newColorID)
    {
        if (_instance != null) {
            return _instance.GetBubbleWithID(id, ref newColorID);
        }
        return null;
    }

    string GetBubbleNameWithID(int id, int arg)
    {
        // Ignores both id and arg and always returns the name of NormalBubblePrefabs[0].
        return NormalBubblePrefabs[0].name;
    }

    public static string GetPrefabName(int id, int arg1)
    {
        if (_instance != null) {
            return _instance.GetBubbleNameWithID(id, arg1);
        }
        return null;
    }

    /// <summary>
    /// fieldName must be the exact, case-sensitive name of a public instance field. Type.GetField
    /// returns null for any other name, and the GetValue call on that null throws
    /// NullReferenceException.
    /// </summary>
    public static string GetTutorialText(string fieldName) {
        if (_instance != null) {
            return _instance.GetTutorialDesc(fieldName);
        }
        return null;
    }

    // 取值
    string GetTutorialDesc(string fieldName) {
        // GetValue boxes the field's value, and as string yields null for a field that is not a
        // string. For example, GetTutorialText("colorWarp") returns null rather than a number,
        // while GetTutorialText("tutorial_1_3_1") returns that field's current text.
        var desc = GetType().GetField(fieldName).GetValue(this) as string;
        return desc;
    }
}
