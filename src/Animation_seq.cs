/*
 * Flips a MeshRenderer's shared material through the frames array, showing frame 0 at Start and
 * then one new frame every 1/fps seconds.
 */
using UnityEngine;

public class Animation_seq : MonoBehaviour
{
    public Texture2D[] frames;
    private int frameIndex;
    private MeshRenderer rendererMy;
    public float fps = 24f;
    // Start is called before the first frame update
    void Start()
    {
        rendererMy = GetComponent<MeshRenderer>();
        NextFrame();
        InvokeRepeating("NextFrame", 1 / fps, 1 / fps);
    }

    private void NextFrame()
    {
        rendererMy.sharedMaterial.SetTexture("_MainTex", frames[frameIndex]);
        // Wraps to 0 after the last frame, so 4 frames play 0, 1, 2, 3, 0.
        frameIndex = (frameIndex + 1) % frames.Length;
    }

}
