/*
 * Builds the "more apps" grid from PelneVia.pelneVia.MoreApp when ShowMoreApp runs. Spawner sizes
 * the container for the current orientation, then instantiates one item per frame, two per row or
 * column, and hands each item its MoreVo. Every item is kept in MoreAppItem so HideMoreApp can
 * destroy them before deactivating the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreApp : MonoBehaviour {

	public List<GameObject> MoreAppItem;

	public GameObject[] ItemPrefab;

	public GameObject Container;

	private GameObject item;

	private RectTransform mrect;
	private float dtsize;

	IEnumerator Spawner(){

		int count = 8;

		if (count < PelneVia.pelneVia.MoreApp.Count) {
			count = PelneVia.pelneVia.MoreApp.Count;
		}

		// The container length is ceil(count/2) slots of 295 units, with count at least 8. For
		// example, 9 apps give 5 × 295 = 1475, and 3 apps give 4 × 295 = 1180.
		dtsize = ((count/2) + count%2) * 295;

		mrect = Container.GetComponent<RectTransform> ();
		if (
			(Input.deviceOrientation == DeviceOrientation.LandscapeLeft) ||
			(Input.deviceOrientation == DeviceOrientation.LandscapeRight)){
			mrect.sizeDelta = new Vector2 (dtsize - 140, mrect.sizeDelta.y);
			mrect.anchoredPosition = new Vector2 (dtsize/2, mrect.anchoredPosition.y);

			int dHorizontal = 0;

			// Even indices use prefab 0 on side 1, and odd indices use prefab 1 on side -1. The
			// pair index rises only after an odd item, so items 0 and 1 share slot 0, and items 2
			// and 3 share slot 1.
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

	private void InsItemHorizontal(int index, int pairIndex, GameObject prefab, bool setItem, int side){
		item = (GameObject)Instantiate (prefab);
		// mrect is overwritten with the new item's transform here, so after the first insert it no
		// longer refers to the container.
		mrect = item.GetComponent<RectTransform> ();

		mrect.SetParent (Container.transform, false);

		mrect.anchoredPosition = new Vector2 (pairIndex * 295, side * mrect.anchoredPosition.y);

		if (side < 0) {
			mrect.offsetMax = new Vector2 (mrect.offsetMax.x, -20);
			mrect.offsetMin = new Vector2 (mrect.offsetMin.x, 10);
		}

		if (setItem) {
			item.GetComponent<Item> ().SetItem (PelneVia.pelneVia.MoreApp [index]);
		}

		MoreAppItem.Add (item);
	}

	private void InsItemVerticle(int index, int pairIndex, GameObject prefab, bool setItem, int side){
		item = (GameObject)Instantiate (prefab);
		mrect = item.GetComponent<RectTransform> ();

		mrect.SetParent (Container.transform, false);

		mrect.anchoredPosition = new Vector2 (side * mrect.anchoredPosition.x, -pairIndex*295);

		if (side < 0) {
			mrect.offsetMax = new Vector2 (-20, mrect.offsetMax.y);
			mrect.offsetMin = new Vector2 (10, mrect.offsetMin.y);
		}

		if (setItem) {
			item.GetComponent<Item> ().SetItem (PelneVia.pelneVia.MoreApp [index]);
		}

		MoreAppItem.Add (item);
	}

	public void HideMoreApp(){
		for (int i = 0; i < MoreAppItem.Count; i ++) {
			MoreAppItem [i].GetComponent<Item> ().DestroyItem ();
		}

		gameObject.SetActive (false);
	}

	public void ShowMoreApp(){
		// The list is replaced rather than cleared, and it must exist before Spawner starts adding
		// to it.
		MoreAppItem = new List<GameObject> ();

		StartCoroutine (Spawner ());
	}

}
