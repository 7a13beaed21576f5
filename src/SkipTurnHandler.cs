using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;

public class SkipTurnHandler : CanvasSmoothArrivalBehavior
{
    public Transform Button;

    void Start ()
    {
        // Hidden until an actor's move animation begins.
        Disappear();

        GameState.Instance.OnActorTransitionBegin += Appear;
        GameState.Instance.OnActorTransitionEnded += Disappear;
    }

    /// <summary>
    /// Unsubscribe so the long-lived GameState never calls into a destroyed handler.
    /// </summary>
    private void OnDestroy()
    {
        GameState.Instance.OnActorTransitionBegin -= Appear;
        GameState.Instance.OnActorTransitionEnded -= Disappear;
    }

    public void Appear(object obj, OnActorTransitionEventArgs evt)
    {
        // Rotate the button to face the current player's side of the board.
        Button.eulerAngles = new Vector3(0, 0, GameState.Instance.CurrentPlayerAxisRotation);
        Appear();
    }

    public void Disappear(object obj, OnActorTransitionEventArgs evt)
    {
        Disappear();
    }

    public void SkipMovement()
    {
        GameManager.Instance.TeleportCurrentActorToDestination();
    }
}
