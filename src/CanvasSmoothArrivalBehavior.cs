using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skript určený pro přepínání jednotlivých canvasů s tím, že tato implementace umožní přechod pomocí slíbení (fade).
/// </summary>
public class CanvasSmoothArrivalBehavior : MonoBehaviour
{

    /// <summary>
    /// Index do pole, udává, jaký canvas se má načíst po vypnutí/zanikání aktuálního canvasu.
    /// </summary>
    private int _index = -1;

    /// <summary>
    /// Proměnná, do které se uloží hodnota komponenty _ca
    /// </summary>
    public CanvasGroup CanvasGroup;

    /// <summary>
    /// Proměnná udávající, jestli původní scéna má začít zanikat (případně v faze slibování.
    /// </summary>
    private bool _isShrinking;

    /// <summary>
    /// Parametr, který udává rychlost zvýrazňování/vyblednutí canvasu. (hodnoty jsou přičítáný/odčítány na stupnice (0-1))
    /// </summary>
    public float Speed = 0.1f;

    /// <summary>
    /// Metoda, která je spouštěna před spuštěním prvního framu.
    /// </summary>
	void Start ()
	{
        // Without a CanvasGroup the component removes itself and does nothing more.
        if (CanvasGroup == null)
        {
            Destroy(this);

            return;
        }

        // Starts transparent and fades in by Speed per second; the default 0.1 takes 10 s to reach
        // full.
        CanvasGroup.alpha = 0;
	}

    /// <summary>
    /// Metoda, která je spouštěna před každým framem.
    /// </summary>
	void Update () {

	    if (CanvasGroup != null)
	    {
	        if (!_isShrinking && CanvasGroup.alpha < 1)
	        {
                // Interaction is enabled as soon as fading in starts, not once the canvas is fully
                // visible.
                CanvasGroup.interactable = true;
                CanvasGroup.alpha = Mathf.Min(1, CanvasGroup.alpha + Time.deltaTime * Speed);
	        }

            if (_isShrinking)
            {
                CanvasGroup.interactable = false;

                // Disappear leaves _index unchanged, so with the initial -1 it only fades out and
                // swaps nothing.
                if (CanvasGroup.alpha <= 0 && _index >= 0)
                {
                    MenuHandler.Instance.SwapCanvas(_index);
                }
                // Fades out twice as fast as in: 5 s from full at the default Speed.
                CanvasGroup.alpha -= 2 * Time.deltaTime * Speed;
            }
        }
	}

    /// <summary>
    /// Metoda, která spustí sekvenci vybledání
    /// (důležité: metodě je předáván index, ale tahem "intu", neboli parametr je pak předáván hodnotou
    /// a ne referencí (=> kopie/skopírování vstupní proměnné int metodě SwapCanvas),
    /// obě třídy mají pak referenci na třídu Canvases </summary>
    /// <param name="index">Index dalšího canvasu, který má být značen!</param>
    /// <remarks>Potřebné u scén, které ještě chtějí způsobit nějakými animacemi (ve framech Update) změny v opuštěném canvasu.</remarks>
    public void SwapCanvasSmoothly(int index)
    {
        _index = index;
        _isShrinking = true;
    }

    /// <summary>
    /// Metoda, která spustí sekvenci vybledání
    /// <remarks>
    /// Potřebné u scén, které ještě chtějí způsobit nějakými animacemi (ve framech Update) změny v opuštěném canvasu.
    /// </remarks>
    /// </summary>
    public void Disappear()
    {
        // Raycast blocking changes only through Disappear and Appear; SwapCanvasSmoothly leaves it
        // as it is.
        CanvasGroup.blocksRaycasts = false;
        _isShrinking = true;
    }

    /// <summary>
    /// Metoda, která spustí sekvenci zesvětlování - vyblednutí značky comvasu (v souladu s a z <see cref="Disappear"/>)
    /// </summary>
    public void Appear()
    {
        CanvasGroup.blocksRaycasts = true;
        _isShrinking = false;
    }
}
