/*
 * Inst lazily finds the scene's component of type T, or creates a GameObject carrying one. It
 * calls Init once, the first time that instance is handed out.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	static T inst;
	bool isInit;

	public static T Inst
	{
		get
		{
			if(inst == null)
			{
				inst = FindObjectOfType(typeof(T)) as T;
				if(inst == null)
				{
					inst = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				if(!inst.isInit)
				{
					inst.isInit = true;
					inst.Init();
				}
			}
			return inst;
		}
	}

	public virtual void Init()
	{
	}
}
