/*
 * Starts looping main music on wake. On the first left click, it shows the loading objects and
 * destroys the intro object, all of which are found by name in the scene.
 */
using PelbeLor.Library.Unity;
using UnityEngine;

public class Opening : MonoBehaviour
{
    const string nextSceneName = "Loading";
    void Awake()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kBgmMain, true);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.skipScene();
        }
    }

    private void skipScene() {
        GameObject loadingScene = GameObject.Find("LoadingScene");
        // Each lookup throws if the named object or child is not present.
        loadingScene.transform.FindChild("LoadingSet").gameObject.SetActive(true);
        loadingScene.transform.FindChild("Canvas").gameObject.SetActive(true);
        Destroy(GameObject.Find("IntroScene"));
    }
}
