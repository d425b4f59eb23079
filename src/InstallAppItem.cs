/*
 * Shows one install offer and pays its coin reward. iteminfo must be set before SetInfo runs.
 * SetInfo fills the texts and takes the icon from the shared IconInstallAppList cache by id, or
 * downloads it with LoadImage; it enables the button only while the offer's flag is 0. InstallNow
 * opens the link, sets the flag and credits coins through VideoAds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InstallAppItem : MonoBehaviour
{

    public InstallItem iteminfo;

    public Image icon;
    public Text description;
    public Text coin;
    public Text appname;
    public GameObject Loading;
    public Button GetButton;
    private bool isLoaded;
    private WWW www;
    /// <summary>
    /// isLoaded means a download was started, not finished. If the cache is still empty on a later
    /// enable, the download restarts.
    /// </summary>
    private void OnEnable()
    {
        //Chống giật lag (khi image giật lag thì nó bị null) => load lại
        if (isLoaded && PelneVia.pelneVia.IconInstallAppList[iteminfo.id] == null)
        {
            StopCoroutine("LoadImage");
            StartCoroutine(LoadImage());
        }
    }


    public void SetInfo()
    {
        appname.text = iteminfo.name;
        description.text = iteminfo.description;
        coin.text = iteminfo.coin.ToString();

        if(PelneVia.pelneVia.IconInstallAppList[iteminfo.id] == null)
        {
            StopCoroutine("LoadImage");
            StartCoroutine(LoadImage());
            isLoaded = true;
        }
        else
        {
            icon.sprite = PelneVia.pelneVia.IconInstallAppList[iteminfo.id];
            Destroy(Loading);
        }


        GetButton.interactable = false;
        if (PlayerPrefs.GetInt(CoinManager.KEY_INSTALL + iteminfo.installUrl, 0) == 0)
        {
            GetButton.interactable = true;
        }
    }

    IEnumerator LoadImage()
    {
        string URL = iteminfo.iconUrl;
        // Skips URLs whose last dot is before index 3, including URLs with no dot (-1).
        if (URL.LastIndexOf('.') < 3)
            yield break;
        
        www = new WWW(URL);

        yield return www;
        if (www.error == null)
        {
            // The 1x1 size is a starting point; LoadImage resizes the texture to the decoded
            // image.
            Texture2D tex = new Texture2D(1, 1, TextureFormat.ATC_RGB4, false);
            tex.LoadImage(www.bytes);

            yield return new WaitForSeconds(0.5f);

            icon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            PelneVia.pelneVia.IconInstallAppList[iteminfo.id] = icon.sprite;
            Destroy(Loading);
        }
        // Runs after both success and error, so a failed download leaves the loading indicator and
        // an empty cache slot.
        www.Dispose();

    }

    public void InstallNow()
    {
        Application.OpenURL(iteminfo.installUrl);
        // Coins are granted as soon as the link opens. This flag stops the controller from listing
        // the app again.
        PlayerPrefs.SetInt(CoinManager.KEY_INSTALL + iteminfo.installUrl, 1);
        GetButton.interactable = false;

        PelneVia.pelneVia.VideoAds.AddCoin(iteminfo.coin);
        PelneVia.pelneVia.SendEvent("Get Free coin - tên app " + iteminfo.name, CoinManager.GETFREECOIN_CATELORY);
    }
}
