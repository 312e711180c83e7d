/*
 * A marker component that records which pool type an object belongs to.
 */
using UnityEngine;

public class PoolEntityCtrl : MonoBehaviour {

    EntityType entityType;

    public EntityType EntityType
    {
        get { return entityType; }
        set { entityType = value; }
    }
}
