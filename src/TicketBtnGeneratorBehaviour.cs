using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using CatchThePhantom.Core.Maps;

public class TicketBtnGeneratorBehaviour : MonoBehaviour
{
    public GameObject PopUpButton;
    public GameObject CenterButton;
    public float Distance = 55.0f;

    private ScaleButton _sb;
    private List<ButtonPopupAnimation> _bpa = new List<ButtonPopupAnimation>();
    private bool _present;


    public LocationBehaviour AssignedLocationBehaviour { get; set; }

    public void Update()
    {
        // RemovePopUp sets _bpa to null, and the next frame destroys this object.
        if (_bpa == null)
        {
            Destroy(gameObject);
            return;
        }

        if (!GameState.Instance.DecisionAlreadyMadeInCurrentStep)
        {
            // Buttons are built only while the z scale is nonzero.
            if (transform.localScale.z != 0)
            {
                if (AssignedLocationBehaviour != null)
                {
                    try
                    {
                        var buttons = CreateTicketButtons(AssignedLocationBehaviour);
                        CreateTicketsPopUp(buttons);
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    // Cleared even when building threw, so one assignment leads to one attempt,
                    // not one per frame.
                    AssignedLocationBehaviour = null;
                }
            }
        }

        if (GameState.Instance.DecisionAlreadyMadeInCurrentStep)
        {
            Destroy(gameObject);
        }
    }

    public void CreateTicketsPopUp(List<GameObject> buttons)
    {

        if (_present)
        {
            return;
        }

        int count = buttons.Count;

        _present = true;

        Vector3 center = new Vector3(0,Distance,0);

        // A 6th button sits at the centre above the fan, a 7th and 6th to its right and left; the
        // fan itself takes at most five.
        if (count == 6)
        {
            GameObject btn = buttons[5];
            // Setting parent keeps the world position; localPosition is overwritten right after.
            btn.transform.parent = transform;
            btn.transform.localPosition = center;
            _bpa.Add(btn.GetComponent<ButtonPopupAnimation>());
        }
        else if (count == 7)
        {
            GameObject btn = buttons[6];
            btn.transform.parent = transform;
            btn.transform.localPosition = center + new Vector3(Distance*0.75f, 0, 0);
            _bpa.Add(btn.GetComponent<ButtonPopupAnimation>());
            btn.GetComponent<ButtonPopupAnimation>().Angle = -90;

            btn = buttons[5];
            btn.transform.parent = transform;
            btn.transform.localPosition = center + new Vector3(-Distance * 0.75f, 0, 0);
            _bpa.Add(btn.GetComponent<ButtonPopupAnimation>());
            btn.GetComponent<ButtonPopupAnimation>().Angle = 90;
        }
        // pokus o opravu problemov s pozostatkami ostatnych tlacidiel.
        count = Math.Min(count, 5);

        // Start angle for the even-numbered fan. With 5 buttons: -180+120 = -60, then -120, skip
        // -180, -240, -300.
        float angle = -180 + 60 * (count / 2);

        for (int i = 0; i < count - count % 2; i++)
        {
            GameObject btn = buttons[i];
            btn.transform.parent = transform;
            btn.transform.localPosition = center;
            _bpa.Add(btn.GetComponent<ButtonPopupAnimation>());
            btn.GetComponent<ButtonPopupAnimation>().Angle = angle;
            angle -= 60.0f;


            // -180 is the same direction as the 180 slot taken by an odd last button, so it is
            // skipped.
            if (Math.Abs(angle - (-180)) < 0.1)
            {
                angle -= 60.0f;
            }

        }

        if (count % 2 == 1)
        {
            GameObject btn = buttons[count - 1];
            btn.transform.parent = transform;
            // The odd last button sits one extra Distance further up.
            btn.transform.localPosition = center + new Vector3(0, Distance, 0);
            _bpa.Add(btn.GetComponent<ButtonPopupAnimation>());

            btn.GetComponent<ButtonPopupAnimation>().Angle = 180.0f;
        }
    }

    public void RemovePopUp()
    {
        if (_present == false)
        {
            return;
        }

        _present = false;
        if (_sb != null)
        {
            _sb.Collapse();
        }

        foreach (ButtonPopupAnimation bpa in _bpa)
        {
            bpa.Collapse();
            _bpa = null;
        }
    }

    private void OnDisable()
    {
        RemovePopUp();
    }

    public GameObject CreateButton(Color color, int count, UnityAction action)
    {
        var button = Instantiate(PopUpButton);
        button.GetComponent<Image>().color = color;
        button.GetComponent<Button>().onClick.AddListener(action);   

        // The ticket count is shown in the first child's Text.
        button.transform.GetChild(0).GetComponent<Text>().text = count.ToString();

        return button;
    }

    /// <summary>
    /// Zoznam buttonov pre pohyb do zadanej lokality, pre Phantoma je pridana aj moznost Inkognito.
    /// </summary>
    /// <param name="location"></param>
    /// <exception cref="NullReferenceException"></exception>
    /// <exception cref="InvalidOperationException"></exception>
    /// <returns></returns>
    public List<GameObject> CreateTicketButtons(LocationBehaviour location)
    {
        if (location == null)
        {
            throw new NullReferenceException("location nesmie byt NULL!");
        }

        if (GameState.Instance.DecisionAlreadyMadeInCurrentStep)
        {
            throw new InvalidOperationException("Rozhodnutie (pohyb) v tomto kroku uz bol vykonany, dalsie pokusy o vygenerovanie TicketTlacitok su ignorovane!");
        }

        Site site = location.Site;
        PlayerGameObject onTurnPlayer = GameManager.Instance.GetCurrentOnTurnGameObject();
        List<GameObject> buttons = new List<GameObject>();

        Site currentPlayerSite = GameState.Instance.GetCurrentSiteForCurrentActor();

        //nastavene dostupne moznosti prejdu
        var transportTypes = site.ListAvailableTransportTypesToMeFromSite(currentPlayerSite.Index);

        // Inkognito is offered only to the Phantom and only when some real route exists, so an
        // unreachable site still yields no buttons.
        if (GameState.Instance.CurrentActor is Phantom && transportTypes.Count > 0)
        {
            TransportTicket ticket = CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Inkognito);
            transportTypes.Add(ticket.TransportType);
        }

        // pokracujeme v zobrazovani tlacidiel.


        foreach (TransportType type in transportTypes)
        {
            // Per-iteration copy so each click handler keeps its own transport type under older
            // foreach capture rules.
            TransportType localCopy = type;


            int cards = GameState.Instance.GetCardsCountForActor(GameState.Instance.CurrentActor, localCopy);
            Color color;
            ColorUtility.TryParseHtmlString(localCopy.Color, out color);

            buttons.Add(CreateButton(color, cards, () =>
            {
                // Checked again at click time: a popup can still be on screen after a move for
                // this step was made.
                if (GameState.Instance.DecisionAlreadyMadeInCurrentStep)
                {
                    Debug.Log("HALT !! Pokus o klik na location je IGNOROVANY, pretoze jedno rozhodnutie v tomto kole uz bolo prijate! ");
                    return;
                }

                Debug.Log("TransportType Button PRESSED :: " + localCopy.Name);

                // Game state records the move before the pawn starts travelling, then the popup
                // collapses.
                GameState.Instance.PerformMove(site, localCopy); // toto treba robit na konci tahu hracom ktory je na rade.
                onTurnPlayer.TravelToLocation(location);
                RemovePopUp();
            }));
        }

        return buttons;
    }
}
