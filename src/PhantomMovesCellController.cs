using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell per round in the phantom's move track. It shows the ticket used in that round once the
/// history reaches it.
/// </summary>
public class PhantomMovesCellController : MonoBehaviour
{
    
    /// <summary>
    /// The cell's round
    /// </summary>
    public int Round;

    /// <summary>
    /// Whether or not this round will be the one in which the phantom appears.
    /// </summary>
    public bool Appearing;

    /// <summary>
    /// The appearing color.
    /// </summary>
    public Color AppearingColor;

    /// <summary>
    /// Whether or not this round is the last.
    /// </summary>
    public bool Last;

    /// <summary>
    /// The last round color.
    /// </summary>
    public Color LastColor;

    /// <summary>
    /// The prefabs available
    /// </summary>
    public List<GameObject> CardPrefabs = new List<GameObject>();

    public Phantom Phantom;

    private bool _finished;

    void Start()
    {
        UnityEngine.UI.Text text = this.GetComponentInChildren<Text>();
        text.text = Round.ToString();

        if (Appearing)
        {
            GetComponentInChildren<Image>().color = AppearingColor;
            text.color = Color.white;
            // An appearing last round gets both tints. Last is applied afterwards, so its colour
            // wins, and the scales multiply to 1.05 × 1.1 = 1.155.
            this.transform.transform.localScale *= 1.05f;
        }

        if (Last)
        {
            GetComponentInChildren<Image>().color = LastColor;
            text.color = Color.white;
            this.transform.transform.localScale *= 1.1f;
        }

        this.Set();
    }

    void Update()
    {
        if (Phantom == null)
        {
            // Finds the phantom lazily, because actors may not exist yet when the cell starts.
            Phantom = GameState.Instance.Actors.FirstOrDefault(a => a is Phantom) as Phantom;
            if (Phantom == null)
            {
                return;
            }
        }

        // Cells for future rounds are skipped. Each cell fills itself only once.
        if (_finished 
            || GameState.Instance.CurrentRoundHumanReadable < Round)
        {
            return;
        }
        
        this.Set();
    }

    void Set()
    {
        if (Phantom != null)
        {
            var list = Phantom.HistoryTrace;
            // Round is 1-based. Round 3 reads HistoryTrace[2] and waits until at least 3 moves
            // exist.
            if (list.Count < Round)
            {
                return;
            }
            
            this.SetIcon(list[Round - 1].UsedCard);

            _finished = true;
        }
    }

    /// <summary>
    /// Sets the icon to match the used card in the given round.
    /// </summary>
    /// <param name="card">Card.</param>
    void SetIcon(TransportTicket card)
    {
        // Prefabs are matched to the ticket by case-insensitive name. A missing card or an unknown
        // name leaves the cell without an icon, but _finished is still set.
        if (card == null || CardPrefabs.All((c) => c.name.ToLower() != card.Name.ToLower()))
        {
            return;
        }

        // Instantiate
        GameObject obj = Instantiate(CardPrefabs.First((c) => c.name.ToLower() == card.Name.ToLower()));
        obj.transform.SetParent(this.transform, false);

        // Assign number
        Text number = obj.GetComponentInChildren<Text>();
        if (number != null)
        {
            number.text = Round.ToString();
        }
    }
}
