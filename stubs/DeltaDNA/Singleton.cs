// Stand-in for the deltaDNA SDK's MonoBehaviour singleton: Instance makes a kept GameObject with the component if none lives.
using UnityEngine;

namespace DeltaDNA
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
					DontDestroyOnLoad(go);
				}
				return instance;
			}
		}
	}
}
