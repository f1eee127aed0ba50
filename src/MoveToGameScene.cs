/*
 * Shows a loading screen while the scene at build index 1 loads in the background. Activation is
 * held until loading is ready, a screen fade has covered the view, and the player has agreed in a
 * permission popup. GivePermission stores that agreement in PlayerPrefs, so on later launches the
 * popup is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MoveToGameScene : MonoBehaviour
{
    private AsyncOperation sceneAO;

    [SerializeField]
    private Slider loadingProgbar;

    [SerializeField]
    private Text loadingText;

    private const float LOAD_READY_PERCENTAGE = 0.9f;

    public GameObject PermissionPopUp;

    void Start()
    {
        PermissionPopUp.SetActive(false);
        StartCoroutine(LoadGameScene());
    }

    IEnumerator LoadGameScene()
    {
        loadingText.text = "LOADING...";

        sceneAO = SceneManager.LoadSceneAsync(1);
        // While activation is held, Unity stops progress at 0.9 and isDone stays false, which is
        // why the loop checks for that threshold.
        sceneAO.allowSceneActivation = false;

        while (!sceneAO.isDone)
        {
            loadingProgbar.value = sceneAO.progress;

            if (sceneAO.progress >= LOAD_READY_PERCENTAGE)
            {
                loadingProgbar.value = 1.0f;
                loadingText.text = "READY!!";

                ScreenFader Sf = FindObjectOfType<ScreenFader>();
                Sf.StartFadeIn();

                while (!Sf.FadingInDone)
                {
                    yield return null;
                }

                // Waits frame by frame until GivePermission stores 1; if a 1 was already stored on
                // an earlier run, this passes straight through.
                while (PlayerPrefs.GetInt("UserHasGivenPermission") == 0)
                {
                    if (!PermissionPopUp.activeSelf)
                    {
                        PermissionPopUp.SetActive(true);
                    }

                    yield return null;
                }

                sceneAO.allowSceneActivation = true;
            }

            yield return null;
        }
    }

	public void GivePermission() {
		PlayerPrefs.SetInt("UserHasGivenPermission", 1);
	}
}
