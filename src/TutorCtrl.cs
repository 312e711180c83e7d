/*
 * Loops a tutorial hand down 200 units over one second and back over half a second. The endpoints
 * and the two durations are swapped after each leg.
 */
using System.Collections;
using UnityEngine;

public class TutorCtrl : MonoBehaviour
{
    public GameObject hand;

    private Vector2 handStartPos;

    private void Awake()
    {
        // The start is captured once in Awake. Each enable restarts from it, even if the hand was
        // disabled part-way down.
        handStartPos = hand.GetComponent<RectTransform>().anchoredPosition;
    }

    private void OnEnable()
    {
        StartCoroutine(CoroutineAnimateHand());
    }

    private IEnumerator CoroutineAnimateHand()
    {
        var handRectTransform = hand.GetComponent<RectTransform>();

        Vector2 fromPos = handStartPos;
        Vector2 toPos = fromPos + Vector2.down*200;

        float duration = 1.0f;
        float backDuration = 0.5f;

        while (true)
        {
            float t = 0;
            while (t < duration)
            {
                t += Time.deltaTime;
                handRectTransform.anchoredPosition = Vector3.Lerp(fromPos, toPos, t/duration);
                yield return null;
            }

            // Swapping the durations makes the return leg use the shorter time.
            MathUtil.Swap(ref fromPos, ref toPos);
            MathUtil.Swap(ref duration, ref backDuration);
        }
    }
}
