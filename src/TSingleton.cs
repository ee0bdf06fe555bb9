using UnityEngine;

// Base of the game's managers: the first instance made becomes the singleton, a later copy (the same manager
// placed in another scene) destroys itself. SingletonStart runs on the singleton in place of Start.
public class TSingleton<T> : MonoBehaviour where T : TSingleton<T>
{
	private static T m_Singleton;

	public static T singleton
	{
		get { return m_Singleton; }
	}

	public static bool IsSingletonCreated
	{
		get { return m_Singleton != null; }
	}

	protected virtual void Awake()
	{
		if (m_Singleton == null)
		{
			m_Singleton = (T)this;
		}
		else if (m_Singleton != this)
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		if (m_Singleton == this)
		{
			SingletonStart();
		}
	}

	protected virtual void SingletonStart()
	{
	}

	protected virtual void OnDestroy()
	{
		if (m_Singleton == this)
		{
			m_Singleton = null;
		}
	}
}
