/*
 * A scene component that builds one pool per inspector entry in Awake. It exposes the pools
 * through a static Instance and forwards every get, release, count and log call to PoolDict.
 */
using UnityEngine;

/// <summary>
/// An inspector entry: the entity type, the prefab to copy and how many copies to pre-create.
/// </summary>
[System.Serializable]
public struct PoolData{
	[SerializeField]
	public EntityType entityType;
	
	[SerializeField]
	public GameObject prefObject;
	
	[SerializeField]
	public int initCount;
}

public class PoolCtrl : MonoBehaviour {
	static PoolCtrl instance = null;
	
	public static PoolCtrl Instance { get{ return instance; } }
	
	public PoolData[] poolDataArray;
	
	PoolDict poolDict;
	
	// Use this for initialization

	void Awake()
	{
		// Instance is set only here, so callers that run before this Awake see null, and a second
		// PoolCtrl replaces the first.
		instance = this;
		
		poolDict = new PoolDict();
		
		for ( int i = 0; i < poolDataArray.Length; i++ ) {
			
			EntityType entityType =  poolDataArray[i].entityType;
			GameObject prefObject =  poolDataArray[i].prefObject;
			int initCount =  poolDataArray[i].initCount;
			
			poolDict.CreatePool( entityType, prefObject, initCount, null );
			
		}
		
		
	}
	
	public GameObject GetObject( EntityType entityType )
	{
		return poolDict.GetObject( entityType );
	}
	
	public void ReleaseObject( GameObject obj )
	{
		poolDict.ReleaseObject( obj );
	}
	
	public int GetAvaiableCount( EntityType type )
	{
		return poolDict.GetAvaiableCount( type );
	}
	
	public void LogTest( EntityType entityType )
	{
		poolDict.LogTest( entityType );
	}
	
}
