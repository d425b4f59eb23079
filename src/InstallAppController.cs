/*
 * Fills a list with one InstallAppItem per install offer from PelneVia.pelneVia.InstallApp. An
 * offer is listed only if it has a positive coin reward and its KEY_INSTALL flag is unset, and the
 * list is built only on the first enable that finds offers.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstallAppController : MonoBehaviour
{    public GameObject ItemPrefab;
    public Transform ListParent; 
    GameObject ItemTmp;
    InstallAppItem ScriptTmp; 
    bool isLoaded;

    void OnEnable()
    {
        if (!isLoaded)
        {
            AppItemToList();
        }
    }

    void AppItemToList()
    {
        for (int i = 0; i < PelneVia.pelneVia.InstallApp.Count; i++)
        {
            if (PlayerPrefs.GetInt(CoinManager.KEY_INSTALL + PelneVia.pelneVia.InstallApp[i].installUrl, 0) == 0 && PelneVia.pelneVia.InstallApp[i].coin > 0)
            {
                ItemTmp = Instantiate(ItemPrefab) as GameObject;
                ItemTmp.transform.SetParent(ListParent.transform, false);
                ScriptTmp = ItemTmp.GetComponent<InstallAppItem>();
                ScriptTmp.iteminfo = PelneVia.pelneVia.InstallApp[i];
                ScriptTmp.SetInfo(); 
            }
            // This is set inside the loop, so with an empty offer list it stays false and the next
            // enable tries again.
            isLoaded = true;
        }
        RectTransform rtFancyitemlist = ListParent.GetComponent<RectTransform>();
        // Keeps the list's x position and sets its y to -500.
        rtFancyitemlist.anchoredPosition = new Vector2(rtFancyitemlist.anchoredPosition.x, -500);
    }
}
