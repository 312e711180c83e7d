/*
 * Keeps a pool of inactive copies of one prefab and hands them out on demand. The constructor
 * pre-creates the requested count. GetObject takes the most recently queued idle object, activates
 * it and moves it to the in-use list; if no idle object is left, it first grows the pool by one
 * and logs a warning. ReleaseObject moves an object back and deactivates it. Every copy carries a
 * PoolEntityCtrl stamped with the pool's EntityType, which PoolDict reads to send releases back
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool
{
    LinkedList<GameObject> avaiables;
    LinkedList<GameObject> useds;

    EntityType entityType;
    GameObject prefObj;
    GameObject defParent;

    public GameObjectPool( EntityType entityType, GameObject prefObj, int avaiableCount, GameObject defParent )
    {
        this.defParent = defParent;
        avaiables = new LinkedList<GameObject>();
        useds = new LinkedList<GameObject>();

        this.prefObj = prefObj;

        this.entityType = entityType;

        for ( int idx = 0; idx < avaiableCount; idx++ )
        {
            CreateAvaiableObject();
        }
    }

    /// <summary>
    /// The copy starts inactive and is stamped with this pool's type. Adding the component when the
    /// prefab lacks one keeps that lookup from failing later.
    /// </summary>
    private void CreateAvaiableObject()
    {
        GameObject obj = GameObject.Instantiate<GameObject>( prefObj );

        obj.SetActive( false );

        PoolEntityCtrl poolEntityCtrl = obj.GetComponent<PoolEntityCtrl>();

        if ( poolEntityCtrl == null )
        {
            poolEntityCtrl = obj.AddComponent<PoolEntityCtrl>();
        }

        poolEntityCtrl.EntityType = entityType;


        // With no default parent the copy stays at the scene root; passing true keeps its world
        // position.
        if ( defParent != null )
        {
            obj.transform.SetParent( defParent.transform, true );
        }

        avaiables.AddLast( obj );
    }

    public GameObject GetObject()
    {
        if ( ( avaiables.Count == 0 ) )
        {
            CreateAvaiableObject();
            Debug.LogWarning( "Add To Pool: " + entityType + " : " + ( useds.Count + avaiables.Count ) );
        }

        // Taking from the tail makes the pool last-in first-out, so the object released most
        // recently is reused first.
        GameObject obj = avaiables.Last.Value;

        obj.SetActive( true );

        avaiables.RemoveLast();

        useds.AddLast( obj );

        return obj;
    }

    /// <summary>
    /// LinkedList.Remove scans the in-use list, so each release costs time in proportion to the
    /// number of objects handed out.
    /// </summary>
    public void ReleaseObject( GameObject obj )
    {
        useds.Remove( obj );
        avaiables.AddLast( obj );
        obj.SetActive( false );
    }

    public int GetAvaiableCount()
    {
        return avaiables.Count;
    }

    public void LogTest()
    {
        // The pool is named after its first in-use object, or else its first idle one.
        string name = useds.Count > 0 ? useds.First.Value.name : ( avaiables.Count > 0 ? avaiables.First.Value.name : "xxx" );

        Debug.Log( name + " : u: " + useds.Count + ", a: " + avaiables.Count );
    }
}
