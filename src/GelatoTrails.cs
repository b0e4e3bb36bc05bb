/*
 * Keeps one object pool per trail prefab and routes each request to a pool chosen by a Flavor
 * value. Values below 100 index the ordinary trail pools directly, while values of 100 and above
 * index the power trail pools after subtracting 100. Awake must build the pools before any other
 * method is called.
 */
using UnityEngine;

public class GelatoTrails : MonoBehaviour 
{
	public GameObject[] trailPrefabs;
	public GameObject[] powerTrailPrefabs;

	GameObjectPool[] trailPools;
	GameObjectPool[] powerTrailPools;

	void Awake()
	{
		trailPools = new GameObjectPool[trailPrefabs.Length];
		powerTrailPools = new GameObjectPool[powerTrailPrefabs.Length];

		for (int i = 0; i < trailPrefabs.Length; i++) 
		{
			// Pools are built in prefab order with the argument 5, so the array index matches the
			// Flavor value it serves.
			trailPools[i] = new GameObjectPool (5, trailPrefabs[i]);
		}
		for (int i = 0; i < powerTrailPrefabs.Length; i++) 
		{
			powerTrailPools[i] = new GameObjectPool (5, powerTrailPrefabs[i]);
		}
	}

	public GameObject GetCurrent(Flavor flavor)
	{
		// Example: flavor 3 selects trailPools[3], and flavor 102 selects powerTrailPools[2].
		if ((int)flavor < 100) 
		{
			return trailPools [(int)flavor].GetCurrent ();
		}
		return powerTrailPools [(int)flavor - 100].GetCurrent ();
	}

	public GameObject GetNext(Flavor flavor)
	{
		if ((int)flavor < 100) 
		{
			return trailPools [(int)flavor].GetNext ();
		}
		return powerTrailPools [(int)flavor - 100].GetNext ();
	}

	public void ResetParent(Flavor flavor, GameObject trailObj)
	{
		if ((int)flavor < 100) 
		{
			// Puts the object back under the object returned by its pool's GetParent.
			trailObj.transform.SetParent (trailPools [(int)flavor].GetParent ().transform);
		} 
		else 
		{
			trailObj.transform.SetParent (powerTrailPools [(int)flavor - 100].GetParent ().transform);
		}	
	}

	public void SetInactive(Flavor flavor, GameObject trailObj)
	{
		if ((int)flavor < 100) 
		{
			trailPools [(int)flavor].SetInactive (trailObj);
		} 
		else 
		{
			powerTrailPools [(int)flavor - 100].SetInactive (trailObj);
		}
	}
}
