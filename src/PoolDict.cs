/*
 * Maps each EntityType to its own GameObjectPool and routes requests to it. Releases are routed by
 * the type stamped on the object's PoolEntityCtrl, not by a type the caller passes in.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolDict
{
    Dictionary<EntityType, GameObjectPool> dict;

    public PoolDict()
    {
        dict = new Dictionary<EntityType, GameObjectPool>();
    }

    public void CreatePool( EntityType entityType, GameObject prefObj, int entityCount, GameObject defParrent )
    {
        GameObjectPool pool = new GameObjectPool( entityType, prefObj, entityCount, defParrent );
        // Dictionary.Add throws if a pool for this type already exists, so each type can be
        // configured only once.
        dict.Add( entityType, pool );
    }

    public GameObject GetObject( EntityType type )
    {
        // An unknown type returns null; no pool is created on demand.
        if ( dict.ContainsKey( type ) )
            return dict[type].GetObject();
        else
            return null;
    }

    public void ReleaseObject( GameObject obj )
    {
        PoolEntityCtrl poolCtrl = obj.GetComponent<PoolEntityCtrl>();

        // An object without the component, or of a type with no pool, is only logged. It stays
        // active and is not destroyed.
        if ( poolCtrl != null && dict.ContainsKey( poolCtrl.EntityType ) )
        {
            dict[poolCtrl.EntityType].ReleaseObject( obj );
        }
        else
        {
            Debug.Log( "Object Is Not In Pool" );
        }
    }

    public int GetAvaiableCount( EntityType type )
    {
        if ( dict.ContainsKey( type ) )
            return dict[type].GetAvaiableCount();
        else
            return 0;
    }

    public void LogTest( EntityType entityType )
    {
        if ( dict.ContainsKey( entityType ) )
        {
            dict[entityType].LogTest();
        }
    }
}
