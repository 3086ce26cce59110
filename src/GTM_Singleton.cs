/*
 * Gives each subclass T one lazily found instance: the cached one, else any in the scene, else a
 * new GameObject named after T. IsDestroyed is true whenever that cache is null.
 */
using UnityEngine;

public abstract class GTM_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{

	protected GTM_Singleton() { }

	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null)
				{
					_instance = new GameObject().AddComponent<T>();
					_instance.gameObject.name = _instance.GetType().Name;
				}

			}
			return _instance;
		}
	}

	public static bool IsDestroyed
	{
		get
		{
			if (_instance == null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
