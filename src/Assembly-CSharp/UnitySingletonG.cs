/*
 * Generic base for one shared component per type that persists across scene loads. Instance
 * returns an existing T from the scene or creates one on a hidden GameObject.
 */
using System;
using UnityEngine;

public class UnitySingletonG<T> : MonoBehaviour where T : Component
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (UnitySingletonG<T>.instance == null)
			{
				UnitySingletonG<T>.instance = UnityEngine.Object.FindObjectOfType<T>();
				if (UnitySingletonG<T>.instance == null)
				{
					GameObject gameObject = new GameObject("UnitySingletonG");
					gameObject.hideFlags = HideFlags.HideAndDontSave;
					UnitySingletonG<T>.instance = gameObject.AddComponent<T>();
				}
			}
			return UnitySingletonG<T>.instance;
		}
	}

	public virtual void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		// The first Awake claims the slot, and later copies destroy their GameObject;
		// initializationSet still runs on those copies during this frame.
		if (UnitySingletonG<T>.instance == null)
		{
			UnitySingletonG<T>.instance = (this as T);
		}
		else if (UnitySingletonG<T>.instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		this.initializationSet();
	}

	protected virtual void initializationSet()
	{
	}

	public virtual void Creation()
	{
	}
}
