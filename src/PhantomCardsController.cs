/*
 * Highlights which of three images matches the detective card amount in the game settings, using
 * SelectedColor for the match and NormalColor for the rest; Swap writes a new setting and reruns
 * the same highlighting.
 */
using Assets.Scripts.Core.Game;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;

public class PhantomCardsController : MonoBehaviour
{
    public Image Lot;
    public Image Normal;
    public Image Few;

    public Color SelectedColor;
    public Color NormalColor;

    void Start()
    {
        // Default selects none of the three images. A value with no case leaves the colors
        // unchanged.
        switch (GameState.Instance.Settings.DetectiveCardsAmount)
        {
            case DetectiveCardsAmount.Default: Lot.color = NormalColor; Normal.color = NormalColor; Few.color = NormalColor; break;
            case DetectiveCardsAmount.High: Lot.color = SelectedColor; Normal.color = NormalColor; Few.color = NormalColor; break;
            case DetectiveCardsAmount.Normal: Normal.color = SelectedColor; Lot.color = NormalColor; Few.color = NormalColor; break;
            case DetectiveCardsAmount.Low: Few.color = SelectedColor; Normal.color = NormalColor; Lot.color = NormalColor; break;
        }
    }

    public void Swap(int index)
    {
        // The index is cast straight to the enum, so the button index must equal the wanted
        // member's numeric value.
        GameState.Instance.Settings.DetectiveCardsAmount = (DetectiveCardsAmount) index;
        Start();
    }
}
