/*
 * Spins the object about the back axis at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class UIRotater : MonoBehaviour {

	public float speed = 360;

	void Update () {
		transform.Rotate ( Vector3.back, speed * Time.deltaTime );
	}
}
