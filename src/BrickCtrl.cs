/*
 * Counts a brick's remaining hits: InitValue sets value and firstValue, every collision takes one
 * off, and UpdateValue redraws the digits and the sprite BattleCtrl picks for the value.
 */
using UnityEngine;

/// <summary>
/// A numbered brick: each ball hit takes one off, and at 0 BattleCtrl breaks it.
/// </summary>
public class BrickCtrl : MonoBehaviour
{
    public int value;
    public int firstValue;

    private NumberCtrl numberCtrl;
    private SpriteRenderer spriteRenderer;

    #region GameManager Method

    /// <summary>
    /// Components are cached here, so InitValue must come after Awake.
    /// </summary>
    private void Awake()
    {
        numberCtrl = GetComponent<NumberCtrl>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        value--;
        UpdateValue();
        if (value == 0)
        {
            BattleCtrl.Instance.OnBrickDie(this);
        }
    }

    #endregion

    #region Public Method

    public void InitValue(int value)
    {
        this.value = value;
        firstValue = value;
        UpdateValue();
    }

    #endregion

    #region Private Method

    private void UpdateValue()
    {
        numberCtrl.SetValue(value);
        spriteRenderer.sprite = BattleCtrl.Instance.GetBrickSprite(value);
    }

    #endregion
}
