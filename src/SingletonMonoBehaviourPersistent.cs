using UnityEngine;

/// <summary>
/// A MonoBehaviour of which one instance lives across scene loads; it is created on first use.
/// </summary>
public abstract class SingletonMonoBehaviourPersistent<T> : MonoBehaviour where T : SingletonMonoBehaviourPersistent<T>
{
	static T m_Instance;
	static bool m_IsQuitting;

	public static T Instance
	{
		get
		{
			// While the application quits, the instance still alive answers (the others' OnApplicationQuit saves
			// with it); none is made anew.
			if (m_IsQuitting)
			{
				return m_Instance;
			}
			if (m_Instance == null)
			{
				m_Instance = (T)FindObjectOfType(typeof(T));
				if (m_Instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					m_Instance = go.AddComponent<T>();
				}
			}
			return m_Instance;
		}
	}

	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		m_Instance = (T)this;
		DontDestroyOnLoad(gameObject);
		BaseAwake();
	}

	void OnDestroy()
	{
		if (m_Instance != this)
		{
			return;
		}
		BaseDestroy();
		m_Instance = null;
	}

	void OnApplicationQuit()
	{
		m_IsQuitting = true;
	}

	protected virtual void BaseAwake()
	{
	}

	protected virtual void BaseDestroy()
	{
	}
}
