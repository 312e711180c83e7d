/*
 * Pulses an object's scale between 1 and toScaleFactor every frame, and holds for delay seconds
 * before it rises again from 1.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
    public float duration;
    public float toScaleFactor;
    public float delay;

    private Vector3 fromScale;
    private Vector3 toScale;
    private float tCounter;

    private void Start()
    {
        tCounter = 0;
        fromScale = Vector3.one;
        toScale = fromScale*toScaleFactor;
        transform.localScale = fromScale;
    }

    private void Update()
    {
        tCounter += Time.deltaTime; 
        transform.localScale = Vector3.Lerp(fromScale, toScale, tCounter / duration);

        if (tCounter > duration)
        {
            // Checked before the swap. After a leg that ends at the smaller scale, a negative
            // counter makes the clamped Lerp hold there for delay seconds. With a factor of 1.2
            // and a delay of 1, the object grows, shrinks and then rests.
            tCounter = fromScale.x > toScale.x ? -delay : 0;
            MathUtil.Swap(ref fromScale, ref toScale);
        }
    }
}
