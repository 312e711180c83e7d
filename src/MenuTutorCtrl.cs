/*
 * Plays a looping how-to-play demo on a UI panel. A hand graphic slides down, sweeps right and
 * then left, and real 2D physics balls are launched along the aim direction. OnHandChangePos
 * redraws the touch line and the aim arrow from the hand's fingertip to a fixed touch point
 * whenever the hand moves. Start closes an edge collider around the panel between the bottom and
 * top lines, which keeps the launched balls inside. On the first pass only, the how-to-play
 * heading fades out and the play button fades in. Each enable restarts the loop from the
 * beginning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuTutorCtrl : MonoBehaviour
{
    public RectTransform hand;
    public List<RectTransform> balls;
    public RectTransform arrow;
    public RectTransform touchDot;
    public RectTransform touchLine;
    public Text tutorText;
    public EdgeCollider2D bounder;
    public RectTransform bottomLine;
    public RectTransform topLine;
    public GameObject playBtn;
    public GameObject howPlayTextObj;

    /// <summary>
    /// Offset added to the hand's position to get the point where the touch line starts and from
    /// which aim is measured.
    /// </summary>
    private Vector2 FingerDeltaPos = new Vector2(-19.6f, 69.95f);

    /// <summary>
    /// Each caption chooses Turkish or Portuguese from the system language and uses English for any
    /// other language.
    /// </summary>
    private static string SlideDownText
    {
        get
        {
            if (Application.systemLanguage == SystemLanguage.Turkish)
            {
                return "Nişan almak için aşağı kaydır";
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                return "Deslize para baixo para mirar";
            }
            else
            {
                return "Slide Down to Aim";
            }
        }
    }

    private static string DragToChangeAngleText
    {
        get
        {
            if (Application.systemLanguage == SystemLanguage.Turkish)
            {
                return "Açıyı değiştirmek için sürükle";
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                return "Arraste para mudar de ângulo";
            }
            else
            {
                return "Drag to change Angle";
            }
        }
    }

    private static string ReleaseToShootText
    {
        get
        {
            if (Application.systemLanguage == SystemLanguage.Turkish)
            {
                return "Atış yapmak için bırak";
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                return "Solte o dedo para Atirar";
            }
            else
            {
                return "Release to Shoot";
            }
        }
    }

    private static string HowToPlayText
    {
        get
        {
            if (Application.systemLanguage == SystemLanguage.Turkish)
            {
                return "Nasıl oynanır";
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                return "Como Jogar";
            }
            else
            {
                return "HOW TO PLAY";
            }
        }
    }

    #region GameManager Method

    private void Start()
    {
        Rect rect = GetComponent<RectTransform>().rect;

        // Five points close the rectangle, with the last point repeating the first. The rectangle
        // spans the full panel width between the bottom and top lines; a panel 720 wide gives x
        // from -360 to 360.
        bounder.points = new[]
        {
            new Vector2(-rect.size.x / 2, bottomLine.anchoredPosition.y),
            new Vector2(+rect.size.x / 2, bottomLine.anchoredPosition.y),
            new Vector2(+rect.size.x / 2, topLine.anchoredPosition.y),
            new Vector2(-rect.size.x / 2, topLine.anchoredPosition.y),
            new Vector2(-rect.size.x / 2, bottomLine.anchoredPosition.y),
        };
    }

    private void OnEnable()
    {
        // Unity stops an object's coroutines when it is deactivated, so each enable starts a fresh
        // loop from the first step.
        StartCoroutine(CoroutineAnimate());
    }

    /// <summary>
    /// The line runs from the fingertip to the fixed touch point and is rotated with Atan2. At the
    /// end of the slide the fingertip is 285 units below the touch point, which gives a length of
    /// 285 and an angle of 90 degrees, so the arrow points up, against the drag. The arrow is
    /// hidden while the distance is 30 or less. When withChangeArrowLength is false, the arrow only
    /// rotates and keeps its last length.
    /// </summary>
    void OnHandChangePos(bool withChangeArrowLength = true)
    {
        Vector2 toDir = this.touchDot.anchoredPosition - (hand.anchoredPosition + FingerDeltaPos);
        touchLine.sizeDelta = new Vector2(toDir.magnitude, 5);
        touchLine.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(toDir.y, toDir.x) * Mathf.Rad2Deg);
        touchLine.anchoredPosition = hand.anchoredPosition + FingerDeltaPos;
        arrow.gameObject.SetActive(toDir.magnitude > 30);
        if (withChangeArrowLength)
        {
            arrow.sizeDelta = new Vector2(toDir.magnitude, 8);
        }
        arrow.transform.localRotation = touchLine.transform.localRotation;
    }

    /// <summary>
    /// Pops the caption from zero to full size over 0.3 seconds. Each caption change starts a new
    /// run, and every phase lasts longer than 0.3 seconds, so runs do not overlap.
    /// </summary>
    IEnumerator CoroutineAnimateText()
    {
        float t = 0;
        float duration = 0.3f;
        tutorText.transform.localScale = Vector3.zero;
        while (t < duration)
        {
            t += Time.deltaTime;
            tutorText.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t / duration);
            yield return null;
        }
    }

    IEnumerator CoroutineAnimate()
    {
        var handPos1 = new Vector2(0, 250);
        var handPos2 = new Vector2(0, -35);
        var handPos3 = new Vector2(180, handPos2.y);
        var handPos4 = new Vector2(-180, handPos2.y);
        // The touch point is fixed at the fingertip's starting spot, so the line always measures
        // how far the hand has dragged from where it first touched.
        touchDot.anchoredPosition = handPos1 + FingerDeltaPos;
        playBtn.SetActive(false);
        howPlayTextObj.SetActive(true);

        ActionUtil.SetUIOpacity(howPlayTextObj, 1);
        // Captions are read once, before the loop, not on every pass.
        var slideText = SlideDownText;
        var dragText = DragToChangeAngleText;
        var releaseText = ReleaseToShootText;
        howPlayTextObj.GetComponent<Text>().text = HowToPlayText;

        while (true)
        {
            hand.gameObject.SetActive(true);
            touchLine.gameObject.SetActive(true);
            arrow.gameObject.SetActive(true);
            tutorText.gameObject.SetActive(true);
            for (int i = 0; i < balls.Count; i++)
            {
                // Each pass puts the balls back at the centre, resting on the bottom line. They
                // are made kinematic with zero velocity so they stay still until the launch.
                balls[i].anchoredPosition = new Vector2(0, bottomLine.anchoredPosition.y + balls[i].sizeDelta.y / 2);
                balls[i].GetComponent<Rigidbody2D>().isKinematic = true;
                balls[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }

            tutorText.text = slideText;
            StartCoroutine(CoroutineAnimateText());
            hand.anchoredPosition = handPos1;
            OnHandChangePos();

            float t = 0;
            float d = 1.4f;
            yield return new WaitForSeconds(1);
            while (t < d)
            {
                t += Time.deltaTime;
                hand.anchoredPosition = Vector2.Lerp(handPos1, handPos2, t / d);
                OnHandChangePos();
                yield return null;
            }

            tutorText.text = dragText;
            StartCoroutine(CoroutineAnimateText());

            t = 0;
            d = 1.2f;
            yield return new WaitForSeconds(1);
            while (t < d)
            {
                t += Time.deltaTime;
                hand.anchoredPosition = Vector2.Lerp(handPos2, handPos3, t / d);
                // During the side sweeps the arrow keeps the length it had at the end of the slide
                // and only turns.
                OnHandChangePos(false);
                yield return null;
            }

            t = 0;
            d = 1.5f;
            while (t < d)
            {
                t += Time.deltaTime;
                hand.anchoredPosition = Vector2.Lerp(handPos3, handPos4, t / d);
                OnHandChangePos(false);
                yield return null;
            }

            tutorText.text = releaseText;
            StartCoroutine(CoroutineAnimateText());

            yield return new WaitForSeconds(1.6f);
            hand.gameObject.SetActive(false);
            touchLine.gameObject.SetActive(false);
            arrow.gameObject.SetActive(false);
            tutorText.gameObject.SetActive(false);
            // The direction is taken from the hand's final position, handPos4. The offset from
            // there to the touch point is (180, 285), so the balls fly up and to the right. Hiding
            // the hand does not move it.
            var direction = (touchDot.anchoredPosition - (hand.anchoredPosition + FingerDeltaPos)).normalized;
            for (int i = 0; i < balls.Count; i++)
            {
                balls[i].GetComponent<Rigidbody2D>().isKinematic = false;
                // Each ball becomes dynamic before its impulse is applied, and the force scales
                // with screen width. The 0.05 second gaps launch the balls one after another.
                balls[i].GetComponent<Rigidbody2D>().AddForce(direction * Screen.width * 350.0f / 362.0f, ForceMode2D.Impulse);

                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(1.6f);
            // The play button stays active after the first pass, so the fade-out and fade-in
            // happen only once for each enable.
            if (!playBtn.activeSelf)
            {
                ActionUtil.FadeOutUI(this, howPlayTextObj, 0.1f);
                yield return new WaitForSeconds(0.1f);
                playBtn.SetActive(true);
                // The button's opacity is set to 0 before the fade starts, so the fade begins
                // fully transparent.
                ActionUtil.SetUIOpacity(playBtn, 0);
                ActionUtil.FadeUI(this, playBtn, 0.3f, 1);
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    #endregion
}
