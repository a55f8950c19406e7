using UnityEngine;

/// <summary>
/// The Supersonic ad network.
/// </summary>
public class SupersonicUtils : Singleton<SupersonicUtils> {

	protected SupersonicUtils() {}

	public void Initialize()
	{
		Supersonic.Agent.start();
	}
}
