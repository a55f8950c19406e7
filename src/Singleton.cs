using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance gives the one component of type T: the one already there,
/// else a new one on its own object that is kept across scene loads. A destroyed instance compares
/// equal to null, so the next call makes it again.
/// Subclasses keep their constructor protected: `protected T () {}`.
/// Nothing here may log through Debug, which is itself a Singleton.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<T>();

				if (mInstance == null)
				{
					GameObject singleton = new GameObject("(singleton) " + typeof(T).ToString());
					mInstance = singleton.AddComponent<T>();

					DontDestroyOnLoad(singleton);
				}
			}

			return mInstance;
		}
	}
}
