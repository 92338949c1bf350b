/*
 * Fires missiles from the "spawnPos" object while fire is held. totalMissile, loaded from the
 * stored "missile" count, caps the number of shots, and the static shooted counts them. Trying to
 * fire with none left sets showWin, which pauses the game and opens dataWindow. That window trades
 * 100 gameManager coins for 10 missiles or opens offers and loads playerSelect.
 */
using UnityEngine;

public class missile_fire : MonoBehaviour
{
	public GameObject bullet;
	public GameObject b;
	public Transform smoke;
	
	public float speed;
	public bool fire;
	Transform spawn;
	
	public int destroyTime;
	
	public float timeToFire;
	
	public Joystick shootPad;
	
	public int totalMissile;
	/// <summary>
	/// These statics are shared by every instance; Start resets shooted.
	/// </summary>
	public static int gottedMissiles;
	
	public static int shooted;
	
	public static bool showWin;
	
	public GUIStyle closeStyle;
	public GUIStyle buyStyle;
	public GUIStyle winStyle;
	
	Rect windowRect = new Rect (Screen.width/2 - 200, Screen.height/2 - 200, 400, 200);
	
	public string hd;

	//analitics
	public Texture server;
	
	public bool isEarning = false;
	
	void Start()
	{
		totalMissile = PlayerPrefs.GetInt("missile");
		
		// Counts shots fired while "currentLevel" is 5.
		PlayerPrefs.SetInt("missileFire", 0);
		
		shooted = 0;
	}
	
	public void gotMissile()
	{
		gottedMissiles = 1;
		// Each shot already lowered the stored count, so reloading it and zeroing shooted keeps
		// the limit right, e.g. stored 3 → 4, totalMissile 4, shooted 0.
		PlayerPrefs.SetInt("missile", PlayerPrefs.GetInt("missile") + gottedMissiles);
		totalMissile = PlayerPrefs.GetInt("missile");
		shooted = 0;

		audio.Play();
	}
	
	void Update()
	{
		if(spawn == null)
		{
			// Retried every frame until an object named "spawnPos" exists.
			spawn = GameObject.Find("spawnPos").transform; 
		}
		
		if(fire == true && totalMissile > shooted)
		{
			// While fire is held, time accumulates until it passes 0.1 and then one shot resets
			// it, giving roughly a 0.1 s interval plus a frame.
			if(timeToFire > 0.1f)
			{
				shooted += 1;
				
				b = Instantiate(bullet, spawn.position, Quaternion.identity) as GameObject;

				if(audio.isPlaying == false)
				{
					audio.Play();
				}
				if(PlayerPrefs.GetInt("currentLevel") == 5)
				{
					PlayerPrefs.SetInt("missileFire", PlayerPrefs.GetInt("missileFire") + 1);
				}
				
				b.rigidbody.AddForce(Vector3.forward*speed);
				
				timeToFire = 0;
				
				PlayerPrefs.SetInt("missile", PlayerPrefs.GetInt("missile") - 1);
				
				Destroy(b, destroyTime);
			}
			else
			{
				timeToFire += Time.deltaTime;
			}
		}
		
		#region Buttons Config For Different Platforms
		#region Android Buttons
		if(Application.platform == RuntimePlatform.Android)
		{
			if(shootPad.IsFingerDown())
			{
				// With no missiles left, pressing opens the purchase window instead of firing.
				if(shooted >= totalMissile)
				{
					showWin = true;
				}
				else
				{
					fire = true;
				}
			}
			
			if(shootPad.IsFingerDown()==false)
			{
				fire = false;
			}
		}
		#endregion

		#region Other Buttons
		else
		{
			if(Input.GetKeyDown(KeyCode.M))
			{
				if(shooted >= totalMissile)
				{
					showWin = true;
				}
				else
				{
					fire = true;
				}
			}
			
			if(Input.GetKeyUp(KeyCode.M))
			{
				fire = false;
			}
		}
		#endregion
		#endregion
		
		#region For Updating Offers Screen
		if(isEarning == true)
		{
			// Polls tap points during the last 2 s of each 6 s cycle, e.g. at Time.time 16.5
			// (16.5%6 = 4.5), until Time.time%15 reaches 13.
			float mod1 = Time.time % 6;
			float mod2 = Time.time % 15;
			
			if( mod1 >= 4)
			{
				TapjoyPlugin.GetTapPoints();
			}
			
			if(mod2 >= 13)
			{
				isEarning = false;
			}
		}
		#endregion
	}
	
	void OnGUI()
	{
		#region For Offers Screen
		if(isEarning == true)
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),server);
		}
		#endregion
		
		#region Win Button
		if(showWin == true)
		{
			//Pause the game
			Time.timeScale = 0;
			
			if(gameManager.coins > 99)
			{
				hd  = "Buy 10 Missiles For 100 Coins";
			}  
			else
			{
				hd  = "Get Free Coins To Buy Missiles";
			}
			
			windowRect = GUI.Window (0, windowRect, dataWindow, hd, winStyle);
		}
		#endregion
	}
	
	void dataWindow(int windowID)
	{
		#region Buy Button
		if(GUI.Button(new Rect(windowRect.width/2 - 200, windowRect.height - 90, 200, 60), "",buyStyle))
		{
			// Saves the in-memory coin count first so the check uses the current balance.
			PlayerPrefs.SetInt("coins", gameManager.coins);
			
			int coins = PlayerPrefs.GetInt("coins");

			if(coins >= 100)
			{
				PlayerPrefs.SetInt("coins", coins - 100);

				// Sets the count to 10 rather than adding 10.
				PlayerPrefs.SetInt("missile", 10);

				totalMissile = PlayerPrefs.GetInt("missile");
				shooted = 0;
				
				gameManager.coins = PlayerPrefs.GetInt("coins");
				
				showWin = false;
				
				Time.timeScale = 1;
			}
			else
			{
				TapjoyPlugin.ShowOffers();
				
				SDKControl.getFC = true;
				
				showWin = false;
				
				Time.timeScale = 1;
				
				Application.LoadLevel("playerSelect");
			}
		}
		#endregion

		#region Close Button
		if(GUI.Button(new Rect(windowRect.width/2, windowRect.height - 90, 200, 60), "",closeStyle))
		{
			// Unpauses without buying, and the next press with none left reopens the window.
			showWin = false;
			
			Time.timeScale = 1;
		}
		#endregion
	}
}
