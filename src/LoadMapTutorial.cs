/*
 * Starts loading the Tutorial1 scene in the background at Start and holds activation until
 * ActiveScene is called, which must happen after Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadMapTutorial : MonoBehaviour
{
    AsyncOperation asyncOperation;
    void Start()
    {
        asyncOperation =  SceneManager.LoadSceneAsync("Tutorial1");
        asyncOperation.allowSceneActivation = false;
    }

    public void ActiveScene(){
        asyncOperation.allowSceneActivation = true;
    }
}
