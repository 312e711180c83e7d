using UnityEngine;

/// <summary>
/// App root: starts the platform services, counts the play and holds the shop and the fader.
/// </summary>
public class GameCtrl : MonoBehaviour
{
    public static GameCtrl Instance { get; private set; }

    public MenuShopCtrl menuShopCtrl;
    public FaderCtrl fader;

    #region GameManager Method

    /// <summary>
    /// Runs before any Start, so the play count is set before BattleCtrl builds its first row.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        SocialUtil.Init();
        ActionUtil.FixDragThreshold();
        Setting.SetPlayCount(Setting.GetPlayCount() + 1);
    }

    #endregion
}
