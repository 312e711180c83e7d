/*
 * Controls the shop screen, where coin packages are bought and balls are unlocked and selected.
 * Start builds one list item per ball sprite. Each item's lock state and highlight come from
 * Setting, and the sprite name serves as the ball ID. While the shop is enabled it listens for
 * purchase start and finish events. A wait panel blocks the back key during a purchase, and a
 * successful purchase adds that package's stars. Tapping a ball unlocks it if the player can pay
 * BallCost, and it becomes the selected ball if it is unlocked.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MenuShopCtrl : MonoBehaviour
{
    public GameObject waitPanel;
    public List<Sprite> ballSprites;
    public GameObject ballListContent;
    public Text starText;

    public GameObject ballItemPrefab;
    public GameObject bonusRemoveAds;
    public Text priceTextPack1;
    public Text priceTextPack2;
    public Text priceTextPack3;

    /// <summary>
    /// Stars granted by each coin package. Setting.SetStarCount caps the total at 99999.
    /// </summary>
    private const int StarCountPackage1 = 500;
    private const int StarCountPackage2 = 1500;
    private const int StarCountPackage3 = 5000;

    private const int BallCost = 250;

    #region GameManager Method

    /// <summary>
    /// List items are created in ballSprites order. GetBallItem later finds them by matching the
    /// sprite name, so the sprite names must be unique ball IDs.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < ballSprites.Count; i++)
        {
            BallShopItemCtrl item = Instantiate(ballItemPrefab).GetComponent<BallShopItemCtrl>();
            item.transform.SetParent(ballListContent.transform, false);

            bool isUnlocked = Setting.IsBallUnlocked(ballSprites[i].name);
            item.ballImage.gameObject.SetActive(isUnlocked);
            item.lockObj.SetActive(!isUnlocked);
            item.ballImage.sprite = ballSprites[i];
            item.OnUpdateBallImage();

            // Only the item whose sprite name matches the stored selection gets its highlight. If
            // no sprite matches, no item is highlighted.
            if (Setting.GetSelectedBall().Equals(ballSprites[i].name))
            {
                item.bounder.SetActive(true);
            }
            else
            {
                item.bounder.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        AdCtrl.Instance.HideBanner();
        // The remove-ads bonus shows only when the player has neither bought remove-ads nor any
        // coin package.
        bonusRemoveAds.SetActive(!Purchaser.Instance.IsBoughtRemoveAds() && !Purchaser.Instance.IsBoughtAnyPackageCoin());
        waitPanel.SetActive(false);
        UpdateStarText();

        // Listeners are added on enable and removed in OnDisable, so the shop reacts to purchases
        // only while it is open, and reopening it does not add handlers twice.
        EventCtrl.Instance.AddListener(EventName.PurchaseStart, OnEvent_PurchaseStart);
        EventCtrl.Instance.AddListener(EventName.PurchaseFinish, OnEvent_PurchaseFinish);

        // Prices are fetched again on each enable rather than once in Start, so the labels always
        // show the purchaser's current localized strings.
        priceTextPack1.text = Purchaser.Instance.GetLocalizePriceString("com.dalvanix.brick.id_package_coin1_new");
        priceTextPack2.text = Purchaser.Instance.GetLocalizePriceString("com.dalvanix.brick.id_package_coin2_new");
        priceTextPack3.text = Purchaser.Instance.GetLocalizePriceString("com.dalvanix.brick.id_package_coin3_new");
    }

    private void OnDisable()
    {
        EventCtrl.Instance.RemoveListener(EventName.PurchaseStart, OnEvent_PurchaseStart);
        EventCtrl.Instance.RemoveListener(EventName.PurchaseFinish, OnEvent_PurchaseFinish);
    }

    private void Update()
    {
        // The back key is ignored while the wait panel is up, so the shop cannot be closed during
        // a purchase.
        if (Input.GetKeyUp(KeyCode.Escape) && !waitPanel.activeSelf)
        {
            CloseShop();
        }
    }

    #endregion

    #region Event Base

    private void OnEvent_PurchaseStart(object sender, object data)
    {
        waitPanel.SetActive(true);
    }

    /// <summary>
    /// The wait panel is hidden on every finish, whether the purchase succeeded or failed. On
    /// success, a product ID that matches no package adds no stars, though the label is still
    /// refreshed.
    /// </summary>
    private void OnEvent_PurchaseFinish(object sender, object data)
    {
        waitPanel.SetActive(false);
        var purchaseData = (Purchaser.PurchaseFinishEventData)data;
        if (purchaseData.success)
        {
            if (purchaseData.productId.Equals("com.dalvanix.brick.id_package_coin1_new"))
            {
                Setting.SetStarCount(Setting.GetStarCount() + StarCountPackage1);
            }
            else if (purchaseData.productId.Equals("com.dalvanix.brick.id_package_coin2_new"))
            {
                Setting.SetStarCount(Setting.GetStarCount() + StarCountPackage2);
            }
            else if (purchaseData.productId.Equals("com.dalvanix.brick.id_package_coin3_new"))
            {
                Setting.SetStarCount(Setting.GetStarCount() + StarCountPackage3);
            }

            UpdateStarText();
        }
    }

    #endregion

    #region Event Buttons

    private void CloseShop()
    {
        gameObject.SetActive(false);
    }

    public void OnTouchBtn_Back()
    {
        CloseShop();
    }

    public void OnTouchBtn_BuyPackage1()
    {
        Purchaser.Instance.BuyProductID("com.dalvanix.brick.id_package_coin1_new");
    }

    public void OnTouchBtn_BuyPackage2()
    {
        Purchaser.Instance.BuyProductID("com.dalvanix.brick.id_package_coin2_new");
    }

    public void OnTouchBtn_BuyPackage3()
    {
        Purchaser.Instance.BuyProductID("com.dalvanix.brick.id_package_coin3_new");
    }

    #endregion

    #region Private Method

    private void UpdateStarText()
    {
        starText.text = Setting.GetStarCount().ToString();
    }

    /// <summary>
    /// Handles a tap in three steps. A locked ball the player cannot afford returns with nothing
    /// changed. A locked ball the player can afford is unlocked, BallCost is deducted and its image
    /// is shown; with 300 stars, 50 remain. An unlocked ball, including one just unlocked, becomes
    /// the selection and moves the highlight.
    /// </summary>
    public void OnTouchBallItem(string ballId)
    {
        bool youJustUnlocked = false;
        var ballItem = GetBallItem(ballId);
        // An ID that matches no list item is ignored.
        if (ballItem == null)
        {
            return;
        }

        if (!Setting.IsBallUnlocked(ballId) && Setting.GetStarCount() < BallCost)
        {
            return; // not enough coin
        }
        else if (!Setting.IsBallUnlocked(ballId) && Setting.GetStarCount() >= BallCost)
        {
            Setting.SetBallUnlocked(ballId);
            Setting.SetStarCount(Setting.GetStarCount() - BallCost);
            UpdateStarText();
            ballItem.ballImage.gameObject.SetActive(true);
            ballItem.lockObj.SetActive(false);
            youJustUnlocked = true;
        }

        if (youJustUnlocked || Setting.IsBallUnlocked(ballId)) // choose new selected ball
        {
            // The highlight is cleared from the previous item before it is set on this one.
            // Tapping the already selected ball turns its highlight off and then on again.
            var selectedBallItem = GetBallItem(Setting.GetSelectedBall());
            if (selectedBallItem != null)
            {
                selectedBallItem.bounder.SetActive(false);
            }

            ballItem.bounder.SetActive(true);
            Setting.SetSelectedBall(ballId);
        }

        // A Facebook SDK app event is logged only for a fresh unlock, not for re-selecting a ball.
        if (youJustUnlocked)
        {
            FB.LogAppEvent("new-ball");
        }
    }

    /// <summary>
    /// Scans the list items in order and returns the first one whose sprite name equals ballId, or
    /// null if none does.
    /// </summary>
    public BallShopItemCtrl GetBallItem(string ballId)
    {
        for (int i = 0; i < ballListContent.transform.childCount; i++)
        {
            var ballItem = ballListContent.transform.GetChild(i).GetComponent<BallShopItemCtrl>();

            if (ballItem.ballImage.sprite.name.Equals(ballId))
            {
                return ballItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Falls back to the first sprite for an unknown ID, so ballSprites must not be empty.
    /// </summary>
    public Sprite GetBallSprite(string ballId)
    {
        for (int i = 0; i < ballSprites.Count; i++)
        {
            if (ballSprites[i].name.Equals(ballId))
            {
                return ballSprites[i];
            }
        }

        // default
        return ballSprites[0];
    }

    #endregion
}
