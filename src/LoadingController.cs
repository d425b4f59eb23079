/*
 * Waits four seconds after the scene starts, then loads HomeScene from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine (LoadLevelByFade ());
	}

	IEnumerator LoadLevelByFade()
	{
		yield return new WaitForSeconds (4f);
		Application.LoadLevel ("HomeScene");
	}
}
