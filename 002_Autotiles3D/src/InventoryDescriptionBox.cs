/*
 * Adds nothing to MenuDescriptionBox; it is a separate component type for the inventory screen.
 */
using UnityEngine;

public class InventoryDescriptionBox : MenuDescriptionBox
{
	
}
