/*
 * Static helpers that run timed UI effects as coroutines on a MonoBehaviour the caller passes in,
 * so each effect lives and stops with that behaviour's GameObject. Fades, opacity changes and
 * colour changes walk the whole child hierarchy and change every object that has a UI Graphic.
 * Moves and scales act only on the object given. Each animation lerps, once per frame by
 * Time.deltaTime, from the value read when it starts to the target. Two further helpers test the
 * first touch against the UI event system and scale the drag threshold by screen density.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ActionUtil
{
    /// <summary>
    /// Runs the action once, after delayTime seconds, in a coroutine on ctrl. If ctrl's GameObject
    /// is deactivated before then, the action does not run.
    /// </summary>
    public static void RunAction(MonoBehaviour ctrl, float delayTime, UnityAction action)
    {
        ctrl.StartCoroutine(StartRunAction(delayTime, action));
    }

    private static IEnumerator StartRunAction(float delayTime, UnityAction action)
    {
        yield return new WaitForSeconds(delayTime);

        action();
    }

    /// <summary>
    /// Looks only at the first touch, so mouse input and any second finger never count. It returns
    /// false when the screen is not being touched.
    /// </summary>
    public static bool IsPointerOverUIObject()
    {
        bool isHitUI = false;

        if (Input.touchCount > 0)
        {
            isHitUI = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }

        return isHitUI;
    }

    public static void FadeOutUI(MonoBehaviour ctrl, GameObject obj, float duration)
    {
        FadeUI(ctrl, obj, duration, 0);
    }

    public static void FadeUI(MonoBehaviour ctrl, GameObject obj, float duration, float toAlpha)
    {
        FadeRecursive(ctrl, obj, duration, toAlpha);
    }

    /// <summary>
    /// Starts one fade coroutine for each Graphic found, depth first. Every Graphic fades on its
    /// own from its current alpha, so children with different alphas all reach toAlpha together.
    /// </summary>
    private static void FadeRecursive(MonoBehaviour ctrl, GameObject obj, float duration, float toAlpha)
    {
        if (obj.GetComponent<Graphic>() != null)
        {
            ctrl.StartCoroutine(StartFadeOnly(obj, duration, toAlpha));
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            FadeRecursive(ctrl, obj.transform.GetChild(i).gameObject, duration, toAlpha);
        }
    }

    /// <summary>
    /// The starting alpha is read when the fade starts, so a fade that begins mid-way through
    /// another continues from where that one is.
    /// </summary>
    private static IEnumerator StartFadeOnly(GameObject obj, float duration, float toAlpha)
    {
        Graphic graphic = obj.GetComponent<Graphic>();
        Color color = graphic.color;
        float fromAlpha = color.a;
        graphic.color = new Color(color.r, color.g, color.b, fromAlpha);

        float t = 0;
        while (t <= duration)
        {
            t += Time.deltaTime;
            // Mathf.Lerp clamps t to 0..1, so the frame that overshoots the duration sets exactly
            // toAlpha. For example, with duration 0.1 and t 0.11 the result is toAlpha.
            color.a = Mathf.Lerp(fromAlpha, toAlpha, t / duration);
            graphic.color = color;

            yield return null;
        }
    }

    public static void MoveXUI(MonoBehaviour ctrl, GameObject obj, float toX, float duration)
    {
        var anchoredPosition = obj.GetComponent<RectTransform>().anchoredPosition;
        anchoredPosition.x = toX;

        MoveUI(ctrl, obj, anchoredPosition, duration);
    }

    public static void MoveUI(MonoBehaviour ctrl, GameObject obj, Vector2 toPos, float duration)
    {
        ctrl.StartCoroutine(StartMoveUI(ctrl, obj, duration, toPos));
    }

    /// <summary>
    /// The starting position is read on the first step, which StartCoroutine runs at once, so it is
    /// the position at the moment MoveUI is called.
    /// </summary>
    private static IEnumerator StartMoveUI(MonoBehaviour ctrl, GameObject obj, float duration, Vector2 toPos)
    {
        float t = 0;
        var fromPos = obj.GetComponent<RectTransform>().anchoredPosition;
        while (t <= duration)
        {
            t += Time.deltaTime;
            // Vector2.Lerp clamps like Mathf.Lerp, so the last frame lands exactly on toPos.
            obj.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(fromPos, toPos, t / duration);

            yield return null;
        }
    }

    public static void ScaleUI(MonoBehaviour ctrl, GameObject obj, Vector3 toScale, float duration, int count = 1)
    {
        ctrl.StartCoroutine(StartScaleUI(obj, toScale, duration, count));
    }

    /// <summary>
    /// Each of the count passes swaps the endpoints after it ends, so the passes alternate
    /// direction. With count 2 the object scales to toScale and back; with count 3 it ends at
    /// toScale.
    /// </summary>
    private static IEnumerator StartScaleUI(GameObject obj, Vector3 toScale, float duration, int count)
    {
        Vector3 fromScale = obj.transform.localScale;

        for (int i = 0; i < count; i++)
        {
            float elapsed = 0.0f;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                obj.transform.localScale = Vector3.Lerp(fromScale, toScale, elapsed / duration);
                yield return null;
            }  

            MathUtil.Swap(ref fromScale, ref toScale);
        }
    }

    /// <summary>
    /// Sets alpha on every Graphic in the hierarchy and keeps each one's RGB. It is used before a
    /// fade-in, so the fade starts from a known alpha.
    /// </summary>
    public static void SetUIOpacity(GameObject obj, float opacity)
    {
        if (obj.GetComponent<Graphic>() != null)
        {
            Color color = obj.GetComponent<Graphic>().color;
            obj.GetComponent<Graphic>().color = new Color(color.r, color.g, color.b, opacity);
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            SetUIOpacity(obj.transform.GetChild(i).gameObject, opacity);
        }
    }

    public static void SetUIColor(GameObject obj, Color color)
    {
        if (obj.GetComponent<Graphic>() != null)
        {
            obj.GetComponent<Graphic>().color = color;
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            SetUIColor(obj.transform.GetChild(i).gameObject, color);
        }
    }

    /// <summary>
    /// Scales the drag threshold to screen density, taking 160 dpi as the base. A default of 10 at
    /// 480 dpi gives 30. Mathf.Max keeps the default when dpi is at or below 160, including a dpi
    /// of 0.
    /// </summary>
    public static void FixDragThreshold()
    {
        int defaultDragThreshold = EventSystem.current.pixelDragThreshold;
        EventSystem.current.pixelDragThreshold = Mathf.Max(defaultDragThreshold,
            (int) (defaultDragThreshold * Screen.dpi / 160f));
    }
}
