/*
 * A MonoBehaviour whose only member is an empty Start, so it adds no behaviour.
 */
using UnityEngine;

public class Orientation : MonoBehaviour {
    void Start() {
    }
}
