/*
 * Loads scenes behind a fade. The static LoadScene forwards to the last instance to awake, which
 * stores the scene name and plays "in". Load later opens that stored scene, and without an
 * instance LoadScene does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingFade : MonoBehaviour {

    public static LoadingFade instance = null;
    
    private Animator anim;
    string nameScene;

    private void Awake()
    {
        anim = this.GetComponent<Animator>();
        instance = this;
    }

    public static void LoadScene (string nameScene)
    {
        if (instance)
        {
            instance.LoadScenePrivate(nameScene);
        }
    }

    void LoadScenePrivate(string nameScene)
    {
        this.nameScene = nameScene;
        anim.Play("in");
    }
    
    void Load()
    {
        SceneManager.LoadScene(nameScene);
    }
}
