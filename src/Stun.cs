using System.Collections;
using UnityEngine;

/// <summary>
/// The stun effect shown over a stunned side; it removes itself after its duration.
/// </summary>
public class Stun : MonoBehaviour
{
    public float duration;

    void Start()
    {
        StartCoroutine(Disappear());
    }

    IEnumerator Disappear()
    {
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }
}
