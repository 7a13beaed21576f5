/*
 * Pops an element in from zero to full scale at Speed per second. After Collapse, it shrinks the
 * element under its grandparent and then destroys it, along with its former parent when
 * DestroyParent is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScaleButton : MonoBehaviour {
    private float _scale;
    private bool _destroying;

    public float Speed = 2f;
    private bool _scaling = true;
    public bool DestroyParent;
    private GameObject _parent;

	void Start ()
	{
	    // At a Speed of 2, the grow-in takes half a second.
	    transform.localScale = Vector2.zero;
	}
	
	void Update ()
	{
	    if (!_scaling)
	        return;

        if (_destroying)
            _scale -= Speed*Time.deltaTime;
        else
            _scale += Speed*Time.deltaTime;

        transform.localScale = new Vector3(_scale, _scale);

        if (_scale > 1 && !_destroying)
        {
            transform.localScale = Vector3.one;
            _scaling = false;
        }
        if (_scale < 0 && _destroying)
        {
            if (DestroyParent)
                Destroy(_parent);

            Destroy(gameObject);
        }
    }

    public void Collapse() {
        // The parent must be recorded before the reparenting below, which changes
        // transform.parent.
        if (DestroyParent)
            _parent = transform.parent.gameObject;
        if (transform.parent != null && transform.parent.parent != null)
            transform.SetParent(transform.parent.parent, false);
        _scale = 1;
        _destroying = true;
        _scaling = true;
    }
}
