/*
 * A single cell in the crafting grid. Crafting fills and empties it, and clicking a filled cell
 * selects its item and marks the cell blue.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftSlot : MonoBehaviour
{
    public Item item;
    public Image icon;
    public int itemIndex;
    public Image slotFrame;

    public Color32 selectedColor = new Color32(150, 200, 255, 255); //selected blue

    public void AddItem (Item newItem) 
    {
        item = newItem;

        icon.sprite = item.icon;
        icon.enabled = true;
    }


    public void ClearSlot() 
    {
        item = null;

        icon.sprite = null;
        icon.enabled = false;
    }


    public void OnClickItem () 
    {
        if (item != null) 
        {
            Crafting.instance.highlightedItem = item;
            Crafting.instance.ItemMenu();
            HomeManager.instance.ShowCraftInfoPanel();

            Debug.Log("Highlighted item is " + item);
            // UpdateUI turns every frame white, so it must run before the blue is set below. This
            // leaves the clicked cell as the only highlighted one.
            Crafting.instance.UpdateUI();
            slotFrame.color = selectedColor; //selected blue
        }

        AudioManager.instance.Play("Click3");
    }
}
