using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A shot ball. Its contacts are reported to BattleCtrl, which answers with OnContact.
/// </summary>
public class BallCtrl : MonoBehaviour
{
    public Rigidbody2D body;
    public SpriteRenderer theSpriteRenderer;
    public LinkedListNode<BallCtrl> node;

    /// <summary>
    /// Smallest angle from the horizontal, in degrees, while the minimum-ball check is on.
    /// </summary>
    private const float MinSlopeAngle = 5f;

    /// <summary>
    /// Launch speed, taken at the first contact and reset each time the pool hands the ball out.
    /// </summary>
    private float speed;

    #region GameManager Method

    private void OnEnable()
    {
        speed = 0f;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        BattleCtrl battle = BattleCtrl.Instance;
        if (collision.collider == battle.bottomCollider)
        {
            battle.OnBallContactBottomBounder(gameObject);
        }
        else if (collision.collider == battle.worldCollider)
        {
            battle.OnBallContactBounder(gameObject);
        }
        else if (collision.gameObject.CompareTag("brick"))
        {
            battle.OnBallContactBrick(gameObject, collision.gameObject.GetComponent<BrickCtrl>());
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("item ball"))
        {
            BattleCtrl.Instance.OnBallContactItemBall(other.gameObject);
        }
        else if (other.CompareTag("star"))
        {
            BattleCtrl.Instance.OnBallContactItemStar(other.gameObject);
        }
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Keeps the launch speed after a bounce. While allowCheckMinBall, a path flatter than
    /// MinSlopeAngle is turned down to it, so the last balls of a volley come home.
    /// </summary>
    public void OnContact(bool withBounder, bool allowCheckMinBall)
    {
        Vector2 velocity = body.velocity;
        if (speed <= 0f)
        {
            speed = velocity.magnitude;
        }

        float minSin = Mathf.Sin(MinSlopeAngle * Mathf.Deg2Rad);
        if (allowCheckMinBall && Mathf.Abs(velocity.normalized.y) < minSin)
        {
            velocity = new Vector2(Mathf.Sign(velocity.x) * Mathf.Cos(MinSlopeAngle * Mathf.Deg2Rad), -minSin);
        }
        body.velocity = velocity.normalized * speed;
    }

    #endregion
}
