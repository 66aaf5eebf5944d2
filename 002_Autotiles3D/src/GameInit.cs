using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

/// <summary>
/// Boot sequence: platform sign-in, then splash, then services scene, then first area.
/// </summary>
public class GameInit : MonoBehaviour
{
    public InstanceArea areaToLoadTo;
        
    private void Start()
    {
        // The coroutine starts whatever value success has.
        PlatformManager.instance.EngageUser(null, success =>
        {
            StartCoroutine(WaitThenStart());
        });
    }

    private IEnumerator WaitThenStart()
    {
        yield return new WaitUntil(() => SplashScreen.isFinished);
        StartCoroutine(LoadSceneAsync("Scene_Services"));
    }

    private IEnumerator LoadSceneAsync(string sceneName)
    {
        // Start loading the scene asynchronously
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // While the scene is loading, wait for it to finish
        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // Once the scene is loaded, change to the starting area
        InstanceService.ChangeInstance(areaToLoadTo, Vector3.zero, -1);
    }
}
