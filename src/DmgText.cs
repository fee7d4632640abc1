/*
 * Floating UI text that callers set to a damage number or a crystal string. Update destroys the
 * object once one second has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DmgText : MonoBehaviour
{
    float timer;
    public Text dmgText;

    public void SetDamageText(float _amount)
    {
        dmgText.text = _amount.ToString();
    }

    public void SetCrystalText(string _amount)
    {
        dmgText.text = _amount;
    }
    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= 1)
        {
            Destroy(gameObject);
        }
    }
}
