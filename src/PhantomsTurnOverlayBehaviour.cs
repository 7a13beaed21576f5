/*
 * StartBtnAction collapses the attached ScaleButton, or destroys the overlay if there is none. It
 * then marks it safe to show the phantom and sets both player rotations to 90.
 */
using CatchThePhantom.Core.Game;
using UnityEngine;

public class PhantomsTurnOverlayBehaviour : MonoBehaviour
{
    public void StartBtnAction()
    {
        var script = GetComponent<ScaleButton>();
        if (script != null)
        {
            script.Collapse();
        }
        else
        {
            Destroy(gameObject);
        }

       
        
      
        GameState.Instance.IsSafeSituationForPhantomToShow = true;
        GameState.Instance.CurrentPlayerAxisRotation = 90f;
        GameState.Instance.CurrentPlayerRotation = 90f;

    }
}
