/*
 * Tints the sprite and number text with the current level's palette start/finish hex colour at
 * half alpha; both keep their existing colour when no palette comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using TwoBallsServerObject;

public class StartBlock : MonoBehaviour
{
    public SpriteRenderer m_spriteRenderer;
    public Text m_numberText;

    public void Awake()
    {
        Palette palette = TwoBallsPaletteManager.Instance.GetPalette(LevelManager.Instance.GetCurrentLevelIndex());
        if (palette != null)
        {
            Color color = TwoBallsPaletteManager.Instance.GetColorFromHex(palette.startFinish);
            color.a = 0.5f;
            this.m_spriteRenderer.color = color;
            m_numberText.color = color;
        }
    }
}
