/*
 * Sets a map button's state from saved progress each time the button is enabled. Maps whose index
 * is at or below Stats.instance.progress become clickable and show three star slots filled to
 * match Stats.instance.mapStars. Later maps are locked, with their stars and slots hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapButton : MonoBehaviour
{
    public int mapIndex;

    public Image star1;
    public Image star2;
    public Image star3;
    public Image star1bg;
    public Image star2bg;
    public Image star3bg;

    private void OnEnable()
    {
        UpdateMapProgress();
    }

    public void UpdateMapProgress()
    {
       
            // For example, with progress 3, maps 0 to 3 are unlocked and map 4 is locked.
            if (Stats.instance.progress >= mapIndex)
            {
                gameObject.GetComponent<Button>().interactable = true;

                star1bg.enabled = true;
                star2bg.enabled = true;
                star3bg.enabled = true;

                // mapStars needs an entry at mapIndex; a star count outside 0 to 3 leaves the star
                // images as they were.
                switch (Stats.instance.mapStars[mapIndex])
                {
                    case 0:
                        star1.enabled = false;
                        star2.enabled = false;
                        star3.enabled = false;

                        break;

                    case 1:
                        star1.enabled = true;
                        star2.enabled = false;
                        star3.enabled = false;

                        break;

                    case 2:
                        star1.enabled = true;
                        star2.enabled = true;
                        star3.enabled = false;

                        break;

                    case 3:
                        star1.enabled = true;
                        star2.enabled = true;
                        star3.enabled = true;

                        break;
                }
            }
            else
            {
                // Locked levels hide the star backgrounds too; the unlocked branch shows them.
                gameObject.GetComponent<Button>().interactable = false;

                star1.enabled = false;
                star2.enabled = false;
                star3.enabled = false;

                star1bg.enabled = false;
                star2bg.enabled = false;
                star3bg.enabled = false;
            }
    }
}
