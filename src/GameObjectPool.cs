using UnityEngine;

/// <summary>
/// A fixed number of inactive copies of one prefab under a parent, handed out round-robin.
/// </summary>
public class GameObjectPool
{
	GameObject parent;
	GameObject[] pool;
	int current = -1;

	public GameObjectPool(int _size, GameObject _prefab)
	{
		parent = new GameObject(_prefab.name + " Pool");
		pool = new GameObject[_size];
		for (int i = 0; i < _size; i++)
		{
			pool[i] = Object.Instantiate(_prefab);
			pool[i].transform.SetParent(parent.transform);
			pool[i].SetActive(false);
		}
	}

	public GameObject GetNext()
	{
		current = (current + 1) % pool.Length;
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
