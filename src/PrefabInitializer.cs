/*
 * Each call adds one Prefab copy as a child, keeping its local layout; a null Prefab does nothing.
 */
using UnityEngine;

public class PrefabInitializer : MonoBehaviour {
    public GameObject Prefab;

    public void InstantiatePrefab()
    {
        if (Prefab != null)
        {
            var instantiated = Instantiate(Prefab);
            instantiated.transform.SetParent(transform, false);
        }
    }
}
