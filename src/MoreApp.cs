using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreApp : MonoBehaviour {

	public List<GameObject> MoreAppItem;

	public GameObject[] ItemPrefab;

	public GameObject Container;

	private GameObject tmp;

	private RectTransform mrect;
	private float dtsize;

	IEnumerator Spawner(){

		int count = 8;

		if (count < PelneVia.pelneVia.MoreApp.Count) {
			count = PelneVia.pelneVia.MoreApp.Count;
		}

		dtsize = ((count/2) + count%2) * 295;

		mrect = Container.GetComponent<RectTransform> ();
		if (
			(Input.deviceOrientation == DeviceOrientation.LandscapeLeft) ||
			(Input.deviceOrientation == DeviceOrientation.LandscapeRight)){
			mrect.sizeDelta = new Vector2 (dtsize - 140, mrect.sizeDelta.y);
			mrect.anchoredPosition = new Vector2 (dtsize/2, mrect.anchoredPosition.y);

			int dHorizontal = 0;

			for (int i = 0; i < PelneVia.pelneVia.MoreApp.Count; i++) {
				if (i%2 == 0){
					InsItemHorizontal (i,dHorizontal,ItemPrefab [0], true,1);
				} else {
					InsItemHorizontal (i,dHorizontal,ItemPrefab [1], true,-1);
					dHorizontal ++;
				}

				yield return new WaitForEndOfFrame ();
			}
		} else {
			mrect.sizeDelta = new Vector2 (mrect.sizeDelta.x, dtsize + 10);
			mrect.anchoredPosition = new Vector2 (mrect.anchoredPosition.x, -dtsize/2  -140);

			int dVertilList = 0;
			for (int i = 0; i < PelneVia.pelneVia.MoreApp.Count; i++) {
				if (i%2 == 0){
					InsItemVerticle (i, dVertilList, ItemPrefab [0], true,1);
				} else {
					InsItemVerticle (i, dVertilList, ItemPrefab [1], true,-1);
					dVertilList++;
				}

				yield return new WaitForEndOfFrame ();
			}
		}
	}

	private void InsItemHorizontal(int index, int d, GameObject prefab, bool b, int hs){
		tmp = (GameObject)Instantiate (prefab);
		mrect = tmp.GetComponent<RectTransform> ();

		mrect.SetParent (Container.transform, false);

		mrect.anchoredPosition = new Vector2 (d * 295, hs * mrect.anchoredPosition.y);

		if (hs < 0) {
			mrect.offsetMax = new Vector2 (mrect.offsetMax.x, -20);
			mrect.offsetMin = new Vector2 (mrect.offsetMin.x, 10);
		}

		if (b) {
			tmp.GetComponent<Item> ().SetItem (PelneVia.pelneVia.MoreApp [index]);
		}

		MoreAppItem.Add (tmp);
	}

	private void InsItemVerticle(int index, int d, GameObject prefab, bool b, int hs){
		tmp = (GameObject)Instantiate (prefab);
		mrect = tmp.GetComponent<RectTransform> ();

		mrect.SetParent (Container.transform, false);

		mrect.anchoredPosition = new Vector2 (hs * mrect.anchoredPosition.x, -d*295);

		if (hs < 0) {
			mrect.offsetMax = new Vector2 (-20, mrect.offsetMax.y);
			mrect.offsetMin = new Vector2 (10, mrect.offsetMin.y);
		}

		if (b) {
			tmp.GetComponent<Item> ().SetItem (PelneVia.pelneVia.MoreApp [index]);
		}

		MoreAppItem.Add (tmp);
	}

	public void HideMoreApp(){
		for (int i = 0; i < MoreAppItem.Count; i ++) {
			MoreAppItem [i].GetComponent<Item> ().DestroyItem ();
		}

		gameObject.SetActive (false);
	}

	public void ShowMoreApp(){
		MoreAppItem = new List<GameObject> ();

		StartCoroutine (Spawner ());
	}

}
