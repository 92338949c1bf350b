/*
 * Fires bullets for one vehicle. While fire is set, only "PlayerCar3" spawns bullets at the
 * spawnPos object, pushed along world forward and destroyed after destroyTime seconds; other
 * vehicles raise a three-second notice. The flag comes from the joystick on Android and the B key
 * elsewhere, read before this frame's input updates it.
 */
using UnityEngine;
using System.Collections;

public class firing : MonoBehaviour {
	public GameObject bullet;
	public float speed;
	public float timeToFire;
	private Transform spawn;
	public bool fire;
	public bool show;
	public int destroyTime;
	public Joystick shootPad;
	public Font fnt;
	void Start () {
	}
	void Update () {
		if (!spawn) {
			spawn = GameObject.Find("spawnPos").transform;
		}
		string selectedCar = PlayerPrefs.GetString("playerSelect");
		if (fire) {
			if (selectedCar == "PlayerCar3") {
				// One bullet per 0.3 seconds: time accumulates only while waiting and resets after
				// each shot.
				if (timeToFire>0.3f) {
					GameObject bulletInstance = Instantiate(bullet,spawn.position,Quaternion.identity)as GameObject;
					bulletInstance.rigidbody.AddForce(Vector3.forward* speed );
					timeToFire = 0;
					
					Destroy(bulletInstance,destroyTime);
				}
				else{
					timeToFire+=Time.deltaTime;
				}
			}
			else{
				if (!show) {
					show=true;
				}
			}
		}
		if (Application.platform == RuntimePlatform.Android) {
			if (shootPad.IsFingerDown()) {
				fire = true;
			}
			if (!shootPad.IsFingerDown()) {
				fire = false;
			}
		}
		else{
			if (Input.GetKey(KeyCode.B)) {
				fire = true;
			}
			if (Input.GetKeyUp(KeyCode.B)) {
				fire = false;
			}
		}
	}
	IEnumerator removePop()	
	{
		yield return new WaitForSeconds(3);
		show = false;
	}
	void OnGUI()
	{
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.box.font = fnt;
		if (show) {
			GUI.Box(new Rect(Screen.width/2-200,Screen.height/2,400,40),"Unlimited bullet fire. Only for TANK");
			StartCoroutine("removePop");
		}
	}
}
