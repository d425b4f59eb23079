using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingSceneController : MonoBehaviour
{
    public Image LoadingBar;
    public Text ProgressText;
	public GameObject loadingCanvas;

    /// <summary>
    /// Static so the values set by AsyncLoadScene outlive the scene change; if it was never called,
    /// Start loads HomeScene with the canvas shown.
    /// </summary>
    private static string NextSceneName = "HomeScene";
    private static bool NeedGraphic = true;

    void Start()
    {
        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        loadingCanvas.SetActive(NeedGraphic);

        AsyncOperation async = Application.LoadLevelAsync(NextSceneName);
        while (!async.isDone)
        {
            // Yielding the operation resumes this coroutine once loading completes.
            yield return async;
        }
    }

    public static void AsyncLoadScene(string name, bool needGraph = false)
    {
        // Both values must be set before the transition scene loads, since Start reads them.
        NextSceneName = name;
        NeedGraphic = needGraph;
        Application.LoadLevel("TransitionScene");
    }
}
