using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inactive copies of one prefab under a parent. A copy handed out stays on its holder until it is
/// put back under the parent; when none rests there, one more copy is made, so no holder loses its own.
/// </summary>
public class GameObjectPool
{
	GameObject parent;
	GameObject prefab;
	List<GameObject> pool = new List<GameObject>();
	int current = -1;

	public GameObjectPool(int _size, GameObject _prefab)
	{
		parent = new GameObject(_prefab.name + " Pool");
		prefab = _prefab;
		for (int i = 0; i < _size; i++)
			Add();
	}

	void Add()
	{
		GameObject copy = Object.Instantiate(prefab);
		copy.transform.SetParent(parent.transform);
		copy.SetActive(false);
		pool.Add(copy);
	}

	public GameObject GetNext()
	{
		current = pool.FindIndex(_copy => _copy.transform.parent == parent.transform);
		if (current < 0)
		{
			Add();
			current = pool.Count - 1;
		}
		return pool[current];
	}

	public GameObject GetCurrent()
	{
		return pool[current];
	}

	public GameObject GetParent()
	{
		return parent;
	}

	public void SetInactive(GameObject _obj)
	{
		_obj.SetActive(false);
	}
}
