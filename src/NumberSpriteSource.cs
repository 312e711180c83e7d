/*
 * Asset that holds digit sprites, indexed by the digit value they show.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Source", menuName = "Source/NumberSpriteSource", order = 1)]
public class NumberSpriteSource : ScriptableObject
{
    public Sprite[] sprites;

    #region Public Method

    public Sprite Get(int value)
    {
        // Indexes the array directly, so value must be within its bounds.
        return sprites[value];
    }

    #endregion
}
