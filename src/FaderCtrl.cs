using UnityEngine;

/// <summary>
/// A full-screen image that fades the screen to black and back.
/// </summary>
public class FaderCtrl : MonoBehaviour
{
    private const float Duration = 0.15f;

    #region Public Method

    public void FadeIn()
    {
        gameObject.SetActive(true);
        ActionUtil.SetUIOpacity(gameObject, 0);
        ActionUtil.FadeUI(this, gameObject, Duration, 1);
    }

    public void FadeOut()
    {
        ActionUtil.FadeOutUI(this, gameObject, Duration);
        ActionUtil.RunAction(this, Duration, () =>
        {
            gameObject.SetActive(false);
        });
    }

    #endregion
}
