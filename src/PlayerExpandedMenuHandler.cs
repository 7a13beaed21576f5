/*
 * Runs one player's slip placed around a shared parent. Each frame it hands its Actor to the child
 * PlayerMenuHandlers, hides both views when there is no Actor, and expands the active view only
 * for the current actor. For that actor it also writes its angle and z rotation into GameState,
 * where PhantomSlipController reads the axis rotation.
 */
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;

public class PlayerExpandedMenuHandler : MonoBehaviour {
    public PlayerGlobalHandler Activated;
    public PlayerGlobalHandler Deactivated;

    public int GuiIndex;

    public Actor Actor;

    float _angle;

    void Start()
    {
        // The angle is computed once here, so moving the slip later does not update it.
        _angle = GetAngle();
        SetInactive();
        foreach (var playerMenuHandler in GetComponentsInChildren<PlayerMenuHandler>())
            playerMenuHandler.Player = Actor;
    }

    void Update()
    {
        if (Actor == null)
        {
            Enable(false);
            return;
        }
        foreach (var playerMenuHandler in GetComponentsInChildren<PlayerMenuHandler>())
            playerMenuHandler.Player = Actor;

        Enable(true);

        var gs = GameState.Instance;
        if (gs.CurrentActor != null && gs.CurrentActor.Equals(Actor))
        {
            SetActive();
            GameState.Instance.CurrentPlayerRotation = _angle;
            // The sum, in degrees, of the parent's z rotation and this slip's own.
            GameState.Instance.CurrentPlayerAxisRotation = transform.parent.localRotation.eulerAngles.z + transform.localRotation.eulerAngles.z;
        }
        else
        {
            SetInactive();
        }
    }

    public void SetActive()
    {
        if (Activated != null)
        {
            Activated.Expand();
            Deactivated.Collapse();
        }
    }

    public void SetInactive()
    {
        if (Activated != null)
        {
            Activated.Collapse();
            Deactivated.Expand();
        }
    }

    public void Enable(bool enable)
    {
        Activated.gameObject.SetActive(enable);
        Deactivated.gameObject.SetActive(enable);
    }

    public static PlayerExpandedMenuHandler GetActorSlip(int guiIndex) {
        // Returns the first slip with that GuiIndex, or null when there is none.
        return FindObjectsOfType<PlayerExpandedMenuHandler>().FirstOrDefault(s => s.GuiIndex == guiIndex);
    }

    private float GetAngle()
    {
        var position =
            new Vector3(
                gameObject.transform.position.x - transform.parent.position.x,
                gameObject.transform.position.y - transform.parent.position.y,
                0);
        // Vector3.Angle gives 0 to 180 from straight down, and the sign follows the side: directly
        // below gives 0, right gives 90 and left gives -90.
        var angle = Vector3.Angle(position, Vector3.down);
        return gameObject.transform.position.x > transform.parent.position.x ? angle : -angle;
    }
}
