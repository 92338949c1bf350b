using UnityEngine;

/// <summary>
/// Seconds since the game started. The main menu sets up the ads only while this is under 10.
/// </summary>
public class timeSinceStart : MonoBehaviour {
	public static float SinceTime
	{
		get { return Time.time; }
	}
}
