/*
 * Fills one entry of the "more apps" list from a MoreVo. SetItem writes a shortened title and
 * description, lays out copies of the star template, and then starts a coroutine that downloads
 * the thumbnail into a sprite. The texture and sprite made by that coroutine are kept in fields so
 * DestroyItem can free them along with the object. ItemClick opens the entry's app URL and reports
 * the click through the PelneVia singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Item.
/// </summary>
public class Item : MonoBehaviour {
	private const int TITLE_CHAR_LIMIT = 15;
	private const int DES_CHAR_LIMIT = 60;

	private MoreVo item;

	public Text Description;
	public Text Title;
	public Image image;
	public GameObject Star;

	private Sprite sprite;
	private Texture2D texture;
	WWW www;

	/// <summary>
	/// Sets the item.
	/// </summary>
	/// <param name="_item">Item.</param>
	public void SetItem(MoreVo _item){
		item = _item;

		Description.text = getLimit (item.description, DES_CHAR_LIMIT);
		Title.text = getLimit (item.title, TITLE_CHAR_LIMIT);

		// star is a string, and a non-numeric value makes int.Parse throw here, before the image
		// load is started.
		setStar (int.Parse (item.star));

		StartCoroutine (LoadImage());
	}

	/// <summary>
	/// Creates stars - 1 copies of the Star template, each shifted by a multiple of 15 units (the
	/// TITLE_CHAR_LIMIT constant is used as the spacing). Copies move upward in landscape and
	/// rightward otherwise, so for stars = 3 they sit 15 and 30 units from the template's position.
	/// </summary>
	private void setStar(int stars){
		GameObject star;
		RectTransform rect;
		if (
			(Input.deviceOrientation == DeviceOrientation.LandscapeLeft) ||
			(Input.deviceOrientation == DeviceOrientation.LandscapeRight)) {
			for (int i = 1; i < stars; i++) {
				star = (GameObject)Instantiate (Star);
				star.transform.SetParent (transform,false);
				rect = star.GetComponent<RectTransform> ();
				rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x, rect.anchoredPosition.y + TITLE_CHAR_LIMIT * i);
			}
		} else {
			for (int i = 1; i < stars; i++) {
				star = (GameObject)Instantiate (Star);
				star.transform.SetParent (transform,false);
				rect = star.GetComponent<RectTransform> ();
				rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x + TITLE_CHAR_LIMIT * i, rect.anchoredPosition.y);
			}
		}
	}

	/// <summary>
	/// Loads the image.
	/// </summary>
	/// <returns>The image.</returns>
	private IEnumerator LoadImage(){
		string URL = item.thumbnailUrl;
		if (URL.LastIndexOf ('.') == 4) {
			URL = string.Empty;
		}
		www = new WWW (URL);
		yield return www;
		if (www.error == null)
		{

			texture = new Texture2D(1, 1, TextureFormat.ATC_RGB4, false);
			texture.LoadImage(www.bytes);
			yield return new WaitForSeconds (0.5f);

			sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
			sprite.name = item.title;
			
			image.sprite = sprite;
			// After the sprite is assigned, the object's second child is destroyed, so the prefab
			// needs at least two children or GetChild throws.
			Destroy (transform.GetChild(1).gameObject);
		}
		www.Dispose ();
	}

	/// <summary>
	/// A string of at least limit characters is cut to limit and gets "..." appended, so a
	/// 15-character title becomes 18 characters. Shorter strings pass through unchanged.
	/// </summary>
	string getLimit(string input, int limit){
		if (input.Length >= limit) {
			return input.Substring (0, limit) + "...";
		} else {
			return input;
		}
	}

	public void DestroyItem()
	{
		Destroy (sprite);
		Destroy (texture);
		Destroy (gameObject);
	}

	public void ItemClick()
	{
		Application.OpenURL (item.appUrl);
		PelneVia.pelneVia.SendEvent ("More App Click",CoinManager.MORE_APP_CATELORY);
	}
}
