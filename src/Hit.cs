/*
 * Short-lived hit effect that plays its AudioSource on Awake when sound effects are enabled and
 * destroys itself once duration seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hit : MonoBehaviour
{
    float timer;

    public float duration;

    public AudioSource audiosource;

    private void Awake()
    {
        if (AudioManager.soundEffectsIsOn)
        {
            audiosource.Play();
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= duration)
        {
            Destroy(gameObject);
        }
    }
}
