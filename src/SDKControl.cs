using UnityEngine;

/// <summary>
/// Lifts the "isEarning" cover when the player comes back to the game from the offer wall.
/// </summary>
public class SDKControl : MonoBehaviour {
	public static bool getFC;

	void OnApplicationPause(bool paused)
	{
		if (!paused && getFC) {
			PlayerPrefs.SetString("isEarning","false");
			getFC = false;
		}
	}
}
