/*
 * Shared name, icon, description and numeric ID data for item assets.
 */
using UnityEngine;

public class Item : ScriptableObject
{
    [Header("Item Information")]
    public string itemName;
    public Sprite itemIcon;
    [TextArea]
    public string itemDescription;

    public int itemID;
}
