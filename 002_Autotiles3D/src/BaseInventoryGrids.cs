/*
 * Fills inventory slot buttons with items in row-major order and keeps a map from grid coordinates
 * to slots. Each SetupGrid runs PreSetupGrid, fills or clears every slot in buttonRows, then runs
 * PostSetupGrid. The scroll grid also shows the item under the cursor in its description box.
 */
using System.Collections.Generic;
using IxviVex.InputSystem;
using UnityEngine;


public class BaseInventoryScrollGrid:DescriptionScrollGrid
{
    /// <summary>
    /// The scroll grid is built with this fixed count rather than with the number of entries.
    /// </summary>
    public int gridCount = 30;
    /// <summary>
    /// The key is (column j, row i), and the map is rebuilt on every SetupGrid.
    /// </summary>
    public Dictionary<Vector2Int, InventorySlotButton> inventorySlots;
    
    public void SetupGrid(List<InventoryItem> entries)
    {
        PreSetupGrid(gridCount);
        
        inventorySlots = new Dictionary<Vector2Int, InventorySlotButton>();
        int count = 0;

        for (int i = 0; i < buttonRows.Count; i++)
        {
            for (int j = 0; j < buttonRows[i].items.Count; j++)
            {
                InventorySlotButton slot = buttonRows[i].items[j].GetComponent<InventorySlotButton>();

                // count runs along each row and then down to the next; with 5 entries, the sixth
                // slot visited and every later one are cleared.
                if (count >= entries.Count)
                {
                    slot.DeSetup();
                }
                else
                {
                    slot.SetupEntry(entries[count]);
                }
                
                inventorySlots.Add(new Vector2Int(j, i), slot);
                count++;
            }
        }
        
        PostSetupGrid();
    }

    public override void UpdateDescriptionPage()
    {
        // A -1 coordinate marks no selection and is never a key in inventorySlots, so the box is
        // hidden before any lookup.
        if (_currentPosition.x == -1 || _currentPosition.y == -1)
        {
            descriptionBox.gameObject.SetActive(false);
            return;
        }
            
        
        InventoryItem entry = inventorySlots[_currentPosition].GetItem();
        // Cleared slots give null here, which also hides the box.
        if (entry== null)
        {
            descriptionBox.gameObject.SetActive(false);
            return;
        }
            
        descriptionBox.gameObject.SetActive(true);
        descriptionBox.UpdateInfo(entry);
    }
}

public class BaseInventoryVerticalMenu:BaseScrollGridMenu
{
    public Dictionary<Vector2Int, VerticalInventoryButton> inventorySlots;
    
    public void SetupGrid(List<InventoryItem> entries)
    {
        // Unlike the scroll grid, this menu is sized to the list.
        int gridCount = entries.Count;
        
        PreSetupGrid(gridCount);
        
        inventorySlots = new Dictionary<Vector2Int, VerticalInventoryButton>();
        int count = 0;

        for (int i = 0; i < buttonRows.Count; i++)
        {
            for (int j = 0; j < buttonRows[i].items.Count; j++)
            {
                VerticalInventoryButton slot = buttonRows[i].items[j].GetComponent<VerticalInventoryButton>();

                if (count >= entries.Count)
                {
                    slot.DeSetup();
                }
                else
                {
                    slot.SetupEntry(entries[count]);
                }
                
                inventorySlots.Add(new Vector2Int(j, i), slot);
                count++;
            }
        }
        
        PostSetupGrid();
    }
}
