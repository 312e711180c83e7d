using UnityEngine;

/// <summary>
/// A picked-up ball item falling to the floor; BattleCtrl gathers it once it has landed.
/// </summary>
public class CollectedItemCtrl : MonoBehaviour
{
    public bool Falled { get; private set; }

    #region GameManager Method

    private void OnEnable()
    {
        Falled = false;
    }

    /// <summary>
    /// The item is a trigger, so it falls through the bricks and stops only at the floor.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other != BattleCtrl.Instance.bottomCollider)
        {
            return;
        }

        Rigidbody2D body = GetComponent<Rigidbody2D>();
        body.isKinematic = true;
        body.velocity = Vector2.zero;
        Vector3 pos = transform.position;
        pos.y = -BattleCtrl.BoardHeight / 2 + transform.localScale.y / 2f;
        transform.position = pos;
        Falled = true;
    }

    #endregion
}
