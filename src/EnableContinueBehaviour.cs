/*
 * At start, shows the button only if SaveFileManager reports a saved game state.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableContinueBehaviour : MonoBehaviour
{
    public Button button;

	// Use this for initialization
	void Start ()
	{
	    button.gameObject.SetActive(SaveFileManager.GameStateExist());
	}
}
