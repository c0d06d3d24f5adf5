using DG.Tweening;
using HoppyRunners;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenScript : MonoBehaviour {

    public Image loadingBar;
    private float barLength;

    //Starts the delayed activation of the SceneManager
    private void Start() {
        StartCoroutine(InitSceneManager());
    }

    //Enables SceneManager one frame after the loading screen has started
    IEnumerator InitSceneManager() {
        yield return null;
        GameObject.FindWithTag("SceneManager").GetComponent<SceneManager>().enabled = true;
    }

    //Increases the Loading Bar
    public void IncreaseLoading() {
        barLength += 20;

        loadingBar.rectTransform.DOScaleX(barLength / 100, 1);
    }

    //Slides the loading screen out of view when loading has finished and then lets the SceneManager remove it
    public void LoadingComplete() {
        SceneManager sm = GameObject.FindWithTag("SceneManager").GetComponent<SceneManager>();

        GetComponent<RectTransform>().DOAnchorMin(new Vector2(0, 1), 1);
        GetComponent<RectTransform>().DOAnchorMax(new Vector2(1, 2), 1).OnComplete(() => sm.DestroyLoadingScreen());
    }
}
