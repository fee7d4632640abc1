/*
 * Draws a persistent frame-time and FPS readout in the top-left corner. Update keeps a running
 * average of frame duration, and OnGUI reads it.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    public static FPSDisplay instance;
    private float deltaTime;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of FPSDisplay found!");
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject); // Ensure the FPS display persists between scenes
    }

    void Update()
    {
        // Moves 10% toward the latest unscaled frame time, so pausing through timeScale doesn't
        // skew it: at 0.016, a 0.026 s frame makes it 0.017.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width,
            h = Screen.height;

        var style = new GUIStyle();

        var rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = 30;
        style.normal.textColor = Color.white;

        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
