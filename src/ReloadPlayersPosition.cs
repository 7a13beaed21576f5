/*
 * Clears the playing players, saves the settings and switches to another canvas, smoothly when
 * SmoothArrival is set; settings are loaded on Start.
 */
using UnityEngine;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;

public class ReloadPlayersPosition : MonoBehaviour
{
    public CanvasSmoothArrivalBehavior SmoothArrival;

    public int CanvasIndex = 1;

    void Start () {
        SaveFileManager.LoadSettings();
    }

    public void Reload() {
        GameState.Instance.PlayingPlayers.Reset();

        SaveSettings();
        if (SmoothArrival == null)
            MenuHandler.Instance.SwapCanvas(CanvasIndex);
        else
            SmoothArrival.SwapCanvasSmoothly(CanvasIndex);
    }

    public void SaveSettings() {
        SaveFileManager.SaveSettings();
    }
}
