/*
 * A MonoBehaviour whose Start, Update and Reload methods all do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGameController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Reload()
    {
     
    }
}
