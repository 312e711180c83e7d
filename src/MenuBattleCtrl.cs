using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's screen: score, best, stars and ball count, the prepare hint, the pause and
/// how-to-play menus and the speed button.
/// </summary>
public class MenuBattleCtrl : MonoBehaviour
{
    public GameObject menuPrepare;
    public GameObject menuPause;
    public GameObject menuTutor;
    public GameObject menuTop;
    public GameObject speedBtn;
    public Text starText;
    public Text ballAmountText;
    public Text scoreText;
    public Text bestScoreText;

    /// <summary>
    /// Time scale while the speed button is held.
    /// </summary>
    private const float FastTimeScale = 2.5f;

    public bool IsHoldingSpeedBtn { get; private set; }

    /// <summary>
    /// The canvas size; viewport points are scaled by it into anchored positions.
    /// </summary>
    public Vector2 Size
    {
        get { return GetComponent<RectTransform>().rect.size; }
    }

    #region Public Method

    /// <summary>
    /// Shows the pause menu and stops game time.
    /// </summary>
    public void Pause()
    {
        menuPause.SetActive(true);
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        menuPause.SetActive(false);
        Time.timeScale = IsHoldingSpeedBtn ? FastTimeScale : 1f;
    }

    #endregion

    #region Event Buttons

    public void OnPressBtn_Speed()
    {
        IsHoldingSpeedBtn = true;
        Time.timeScale = FastTimeScale;
    }

    public void OnReleaseBtn_Speed()
    {
        IsHoldingSpeedBtn = false;
        Time.timeScale = 1f;
    }

    #endregion
}
