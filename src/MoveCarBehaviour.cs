/*
 * Moves the object backwards at speed units per second. After Length seconds it snaps the object
 * back to its start position and starts over.
 */
using UnityEngine;

public class MoveCarBehaviour : MonoBehaviour {

	public float Length = 10.0f;
	public float speed = 1.0f;

	private float _time;
	private Vector3 _position;

	// Use this for initialization
	void Start () {
		_time = Time.time;
		_position = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (_time < Time.time - Length)
		{
			Debug.Log("reset position at: " + Time.time + ", " + _time + ", " + (Time.time - Length));
			transform.position = _position;
			_time = Time.time;
		}

		transform.Translate(Vector3.back * speed * Time.deltaTime);
	}
}
