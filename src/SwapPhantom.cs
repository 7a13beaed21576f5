using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;

public class SwapPhantom : MonoBehaviour
{
    private bool _active;
    
    void Start ()
    {
        // Enabled when at least one phantom plays; a disabled toggle shows all child images at 40%
        // alpha.
        _active = GameState.Instance.PlayingPlayers.PhantomCount > 0;
        if (!_active)
        {
            foreach (Image image in GetComponentsInChildren<Image>())
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0.4f);
            }
        }
        else
        {
            foreach (Image image in GetComponentsInChildren<Image>())
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            }
        }
    }

    public void SwapSelected()
    {
        if (_active)
        {
            foreach (Image image in GetComponentsInChildren<Image>())
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0.4f);
            }
            // Each press moves PhantomCount by exactly one, and _active flips after, so the count
            // and the dimming stay paired.
            GameState.Instance.PlayingPlayers.PhantomCount--;
        }
        else
        {
            foreach (Image image in GetComponentsInChildren<Image>())
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            }
            GameState.Instance.PlayingPlayers.PhantomCount++;
        }
        _active = !_active;
    }
}
