using UnityEngine;

/// <summary>
/// On each vehicle. Collisions fill the damage up to the health bar's 140 pixels, and a full bar
/// ends the race. Kid mode takes no damage, as its bar is hidden.
/// </summary>
public class carCollision : MonoBehaviour {
	public static int mode;
	public static float carDamage;
	public float damage = 20;

	void Start ()
	{
		mode = PlayerPrefs.GetInt("mode");
		carDamage = 0;
	}
	void OnCollisionEnter(Collision obj)
	{
		if (mode != 1) {
			carDamage += damage;
			if (carDamage >= 140) {
				carDamage = 140;
				PlayerPrefs.SetInt("score",gameManager.score);
				PlayerPrefs.SetInt("coins",gameManager.coins);
				PlayerPrefs.SetInt("timerM",gameManager.timerM);
				PlayerPrefs.SetInt("timerS",gameManager.timerS);
				Application.LoadLevel("endGame");
			}
		}
	}
	void OnTriggerEnter(Collider obj)
	{
		if (obj.gameObject.name == "missile") {
			GetComponent<missile_fire>().gotMissile();
		}
	}
}
