/*
 * Drives a scene-transition Animator through static methods, so any code can play the close, open
 * or idle state once a Transition has run Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;


public class Transition : MonoBehaviour
{
    public static Animator anim;

    private void Awake()
    {
        anim = gameObject.GetComponent<Animator>();  
    }


    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine; it plays the close animation, waits
    /// one second of scaled time, then starts loading the scene in the background.
    /// </summary>
    public static IEnumerator TransitionClose(string _sceneName) //if this was in the sceneloader then I couldnt transition on the same scene
    {
        anim.Play("CloseTransition");

        yield return new WaitForSeconds(1f);

        SceneManager.LoadSceneAsync(_sceneName);
    }

    public static void TransitionOpen()
    {
        anim.Play("OpenTransition");
    }

    public static void TransitionIdle()
    {
        anim.Play("Idle");
    }





    //Scene transition sounds

    public void Transition1Sound()
    {
        AudioManager.instance.Play("Transition1");
    }

    public void Transition2Sound()
    {
        AudioManager.instance.Play("Transition2");
    }

    public void TransitionSlamSound()
    {
        AudioManager.instance.Play("TransitionSlam");
    }

}
