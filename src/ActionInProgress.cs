/*
 * Shows a waiting panel with settable text, then swaps to an error panel offering quit after ten
 * seconds of frame time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ActionInProgress : MonoBehaviour
{
    public Text text;
    public GameObject waitingPanel;
    public GameObject errorPanel;

    private float timer = 0;

    void Update()
    {

        timer += Time.deltaTime;

        // The timer never resets, so past ten seconds this runs every frame.
        if (timer >= 10)
        {
            waitingPanel.SetActive(false);
            errorPanel.SetActive(true);
        }
    }

    public void SetText(string _text)
    {
        text.text = _text;
    }
    
    public void QuitApplication()
    {
        Application.Quit();
    }

}
