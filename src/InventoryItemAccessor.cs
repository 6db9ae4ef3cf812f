/*
 * Asset data for one inventory item; XPManager compares its category with "themes".
 */
using UnityEngine;

public class InventoryItemAccessor : ScriptableObject
{
    public string clientID;
    public string category;
    public string localisationKey;
    public string categoryLocalisationKey;
    public Sprite displayImage;
}
