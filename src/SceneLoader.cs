/*
 * Loads a scene by name through SceneManager; the scene must be in the build settings.
 */
using UnityEngine;
using UnityEngine.UI;


public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;


    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of SceneLoader found!");
            // The first instance is kept; a later one returns here without replacing it and is not
            // destroyed.
            return;
        }
        instance = this;
    }


    public void LoadNextScene(string _scenename)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(_scenename);
    }

}
