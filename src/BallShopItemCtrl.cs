using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ball skin in the shop: its image (shown once unlocked), a lock and the selected frame.
/// </summary>
public class BallShopItemCtrl : MonoBehaviour
{
    public Image ballImage;
    public GameObject lockObj;
    public GameObject bounder;

    #region Public Method

    /// <summary>
    /// Names the item after its ball, the id that the shop and Setting use.
    /// </summary>
    public void OnUpdateBallImage()
    {
        gameObject.name = ballImage.sprite.name;
    }

    #endregion

    #region Event Buttons

    public void OnTouchBtn_Ball()
    {
        GameCtrl.Instance.menuShopCtrl.OnTouchBallItem(ballImage.sprite.name);
    }

    #endregion
}
