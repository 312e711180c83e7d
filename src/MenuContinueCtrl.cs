using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered once a game when bricks reach the floor: pay stars to clear the lowest three rows, or
/// end the game.
/// </summary>
public class MenuContinueCtrl : MonoBehaviour
{
    public Text starCostText;

    #region GameManager Method

    private void OnEnable()
    {
        starCostText.text = GetStarCost().ToString();
    }

    #endregion

    #region Event Buttons

    /// <summary>
    /// Short of stars, nothing happens and the menu stays open.
    /// </summary>
    public void OnTouchBtn_Continue()
    {
        int starCost = GetStarCost();
        if (Setting.GetStarCount() < starCost)
        {
            return;
        }

        Setting.SetStarCount(Setting.GetStarCount() - starCost);
        gameObject.SetActive(false);
        BattleCtrl.Instance.Continue();
    }

    public void OnTouchBtn_NoThanks()
    {
        gameObject.SetActive(false);
        BattleCtrl.Instance.GameOver();
    }

    #endregion

    #region Private Method

    private int GetStarCost()
    {
        return Setting.GetStarCost(BattleCtrl.Instance.GetBrickValue());
    }

    #endregion
}
