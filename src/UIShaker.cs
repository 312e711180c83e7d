/*
 * Rocks the object about z in a loop each time it is enabled. After an optional start delay it
 * tilts to -alpha, swings to +alpha over twice the duration, then returns to 0, pausing delayTime
 * after each of the first two moves.
 */
using UnityEngine;
using System.Collections;

public class UIShaker : MonoBehaviour {

	public float preDelay;
	public float duration = 0.3f;
	public float alpha = 30;
	public float delayTime = 0.3f;

	public bool enableAnimate = true;

	void OnEnable () {
		StartCoroutine ( StartShake () );
	}

	IEnumerator StartShake()
	{
		if ( preDelay > 0 )
		{
			yield return new WaitForSeconds( preDelay );
		}

		while ( true )
		{
			// Clearing enableAnimate takes effect only at the start of a cycle; a cycle already
			// under way finishes first.
			while(enableAnimate == false)
				yield return null;

			float t = 0;
			float fromAlpha = 0;
			float toAlpha = -alpha;

			// On the last frame t can go past duration, but Mathf.Lerp clamps, so the final angle
			// is exactly toAlpha.
			while ( t < duration ) {
				t += Time.deltaTime;
				float a = Mathf.Lerp ( fromAlpha, toAlpha, t / duration );
				transform.localRotation = Quaternion.Euler ( 0, 0, a );
				yield return null;
			}

			yield return new WaitForSeconds ( delayTime );

			t = 0;
			fromAlpha = toAlpha;
			toAlpha = alpha;

			while ( t < duration * 2 ) {
				t += Time.deltaTime;
				float a = Mathf.Lerp ( fromAlpha, toAlpha, t / ( duration * 2 ) );
				transform.localRotation = Quaternion.Euler ( 0, 0, a );
				yield return null;
			}

			yield return new WaitForSeconds ( delayTime );

			t = 0;
			fromAlpha = toAlpha;
			toAlpha = 0;

			while ( t < duration ) {
				t += Time.deltaTime;
				float a = Mathf.Lerp ( fromAlpha, toAlpha, t / duration );
				transform.localRotation = Quaternion.Euler ( 0, 0, a );
				yield return null;
			}
		}

	}
}
