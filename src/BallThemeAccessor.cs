/*
 * Asset, created from the Theme menu, that holds the two ball prefabs of a skin and whether they
 * turn with the player.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Theme/Ball Theme")]
public class BallThemeAccessor : InventoryItemAccessor
{
    public Ball m_ballOne;
    public Ball m_ballTwo;
    public bool m_rotateWithPlayer;
}
