using UnityEngine;

/// <summary>
/// Plays the game's sounds on the "audioPlayer" object that every scene holds.
/// </summary>
public class changeSoundWithScene : MonoBehaviour {
	public AudioClip[] sounds;

	public void playSound(string soundName)
	{
		foreach (AudioClip sound in sounds) {
			if (sound.name == soundName) {
				audio.clip = sound;
				audio.Play();
			}
		}
	}
}
