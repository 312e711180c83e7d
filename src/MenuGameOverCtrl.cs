using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over screen: score, best and the new-best mark, with share, leaderboard and rate.
/// </summary>
public class MenuGameOverCtrl : MonoBehaviour
{
    public Text scoreText;
    public Text bestScoreText;
    public GameObject newBestObj;

    private int score;

    #region Public Method

    public void OnGameOver(int score, bool isNewBest, bool isPlayWithContinue)
    {
        this.score = score;
        scoreText.text = score.ToString();
        bestScoreText.text = "BEST " + Setting.GetBestScore();
        newBestObj.SetActive(isNewBest);
    }

    #endregion

    #region Event Buttons

    /// <summary>
    /// Saves the capture that GameOver took and shares it with the score.
    /// </summary>
    public void OnTouchBtn_Share()
    {
        ScreenCapture.Save();
        SocialUtil.ShareNative(score);
    }

    public void OnTouchBtn_LeaderBoard()
    {
        SocialUtil.ShowLeaderBoard();
    }

    public void OnTouchBtn_Rate()
    {
        SocialUtil.Rate();
    }

    #endregion
}
