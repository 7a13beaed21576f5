/*
 * Each frame, shows Enabled and hides Disabled while there is at least one phantom and at least
 * two players in the game; otherwise it does the reverse.
 */
using CatchThePhantom.Core.Game;
using UnityEngine;

public class EnableStart : MonoBehaviour
{
    public GameObject Enabled;
    public GameObject Disabled;

    // Update is called once per frame
    void Update ()
    {
        PlayingPlayers pp = GameState.Instance.PlayingPlayers;
        if (pp.PhantomCount > 0 && pp.PlayersInGame.Count >= 2)
        {
            Enabled.SetActive(true);
            Disabled.SetActive(false);
        }
        else
        {
            Enabled.SetActive(false);
            Disabled.SetActive(true);
        }
    }

}
