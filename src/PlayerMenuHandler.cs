/*
 * Keeps one player's panel in step with GameState each frame. It tints PlayerBackground with the
 * player's colour and, for each card the player holds, writes the count into the Tickets child
 * named after that card, greying it at zero. RotateToAngle sets the tickets and the background to
 * an absolute z angle.
 */
using System.Collections.Generic;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMenuHandler : MonoBehaviour {
    public Actor Player;

    void Awake()
    {
        if (Player != null)
            transform.FindChild("PlayerBackground")
                .GetComponent<Image>().color = ButtonIneraction.ToColor(Player.Color);
    }

    void Update()
    {
        if (Player != null)
            transform.FindChild("PlayerBackground")
                .GetComponent<Image>().color = ButtonIneraction.ToColor(Player.Color);

        var cardsForActor = new Dictionary<Card, int>();
        // With no player or no card data, the dictionary stays empty and no ticket is touched.
        if (Player != null && GameState.Instance.GetCardsForActor(Player) != null)
            cardsForActor = GameState.Instance.GetCardsForActor(Player);

        var tickets = transform.FindChild("Tickets");
        foreach (var resource in cardsForActor)
        {
            // SetAmount skips cards that have no matching child.
            var ticket = tickets.FindChild(resource.Key.Name);
            SetAmount(resource.Value, ticket);
        }
    }

    private void SetAmount(int count, Transform ticket) {
        if (ticket == null)
        {
            return;
        }
	
        ticket.FindChild("Text").gameObject.GetComponent<Text>().text = count.ToString();
        // A ticket turned gray goes back to white when its count rises again.
        if (count < 1)
        {
            ticket.gameObject.GetComponent<Image>().color = Color.gray;
        }
        else
        {
            ticket.gameObject.GetComponent<Image>().color = Color.white;
        }
    }

    public void RotateToAngle(float degree) {
        // Every child gets the same absolute rotation, so repeated calls do not add up.
        var q = Quaternion.Euler(0, 0, degree);
        var ticketsPanel = transform.FindChild("Tickets");
        for (var i = 0; i < ticketsPanel.childCount; i++)
        {
            ticketsPanel.GetChild(i).localRotation = q;
        }
        transform.FindChild("PlayerBackground").localRotation = q;
    }
}
