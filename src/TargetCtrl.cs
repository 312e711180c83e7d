/*
 * Tags a scene object with its target kind and a settable position.
 */
using UnityEngine;

public class TargetCtrl : MonoBehaviour
{
    public enum TargetType
    {
        Brick,
        ItemBall,
        Star
    }

    public TargetType type;
    public Vector3 pos { get; set; }
}
