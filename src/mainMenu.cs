/*
 * Runs the main menu scene. On the first run, when no "score" key exists, Start seeds default
 * PlayerPrefs. It then either starts the zenmeno coroutine, which initialises the ad SDKs on
 * Android and stores four two-character ad codes ("MM", "GP", "GO", "GE") from a downloaded text
 * file, or it shows an interstitial picked by the stored "MM" code. OnGUI draws buttons sized as
 * fractions of sw and sh, and these load other scenes. The first Escape goes through exitGameF,
 * which shows an exit ad and opens the window drawn by dataWindow; a second Escape quits.
 */
using UnityEngine;
using System.Collections;

public class mainMenu : MonoBehaviour
{
	/// <summary>
	/// Screen size is captured once in Start, and every button rect is a fraction of it, e.g. at
	/// 1280 wide the Start button's x is 1280/3.62 ≈ 353.6.
	/// </summary>
	public float sw;
	public float sh;
	
	public GUIStyle StartButton;
	public GUIStyle MissionButton;
	public GUIStyle MoreButton;

	public GUIStyle exitStyle;
	public GUIStyle moreStyle;
	public GUIStyle rateStyle;

	public GUIStyle emptyStyle;

	public Texture SettingButton;

	/// <summary>
	/// GUI.Window returns the window's possibly dragged rect, so OnGUI writes it back here each
	/// frame.
	/// </summary>
	Rect windowRect;

	//sounds
	changeSoundWithScene audioPlayer;

	//analitics
	string chartboostZenmenoAK = "YOUR_CHARTBOOST_APP_ID";
	string chartboostZenmenoAS = "YOUR_CHARTBOOST_APP_SIGNATURE";

	string currentAK = string.Empty;
	string currentAS = string.Empty;

	/// <summary>
	/// Set right after a LoadLevel call so the loading texture covers the menu until the new scene
	/// replaces it.
	/// </summary>
	bool loadingB;
	/// <summary>
	/// Tells the first Escape press, which shows an ad and the exit window, from the second, which
	/// quits.
	/// </summary>
	bool exitGame;

	bool onceAds;

	public Texture server;

	public Texture loading;

	void Start()
	{
		sw = Screen.width;
		sh = Screen.height;

		// At 1280x720, x = 640 - (1280/1.3)/2 ≈ 147.7 and y = 360 - 180 = 180; the size stays
		// 350x200 at any resolution.
		windowRect = new Rect(sw/2-(sw/1.3f)/2,sh/2-(sh/2)/2,350,200);

		//audio player init
		audioPlayer = GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene> ();

		//screen lock
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//resume the game
		Time.timeScale = 1;

		#region Score Record
		// The "score" key marks an earlier run, so the defaults below are written only once and
		// never overwrite saved progress.
		if (PlayerPrefs.HasKey ("score") == true) {
		}
		else {
			//score record
			PlayerPrefs.SetInt ("score", 0);

			PlayerPrefs.SetInt ("coins", 0);
			
			PlayerPrefs.SetInt ("mode", 0);

			PlayerPrefs.SetInt ("highScore", 0);

			PlayerPrefs.SetInt ("bonus", 0);
			
			PlayerPrefs.SetInt ("timerM", 0);
			
			PlayerPrefs.SetInt ("timerS", 0);
			
			PlayerPrefs.SetInt ("car1", 0);
			PlayerPrefs.SetInt ("car2", 1);
			PlayerPrefs.SetInt ("car3", 1);
			PlayerPrefs.SetInt ("car4", 1);
			PlayerPrefs.SetInt ("car5", 0);
			PlayerPrefs.SetInt ("car6", 1);

			PlayerPrefs.SetInt("audioLis",1);

			PlayerPrefs.SetInt ("missile", 10);
			PlayerPrefs.SetInt ("iconAds", 0);

			PlayerPrefs.SetFloat("music", 0.9f);
			PlayerPrefs.SetString("playerSelect", "PlayerCar1");
			PlayerPrefs.SetString("PlayerName","Enter Name"); 
	     }
		#endregion

		//Analitics
		if(timeSinceStart.SinceTime < 10)
		{
			StartCoroutine(zenmeno());
		}
		else
		{
			if(PlayerPrefs.GetString("MM") == "AM")
			{
				AMInterstitial.ShowInterstitial();
			}
			if(PlayerPrefs.GetString("MM") == "CB")
			{
				ChartBoostAndroid.showInterstitial(null);
			}
		}
	}

	IEnumerator zenmeno()
	{
		#region Android Market
		if(Application.platform ==RuntimePlatform.Android)
		{
			//analitics
			ChartBoostAndroid.init(chartboostZenmenoAK, chartboostZenmenoAS);
			ChartBoostAndroid.onStart();
			
			ChartBoostAndroid.cacheInterstitial(null);
			
			AdvertisementManager.StartAds();
			
			//Ads
			AMInterstitial.StartSDK("YOUR_INTERSTITIAL_APP_ID",false);
		}
		#endregion

		#region Ads Management
		WWW adsStatus = new WWW("http://www.studio.example/games/nightcityrace/ads.txt");
		yield return adsStatus;
		
		if (string.IsNullOrEmpty(adsStatus.error) == true)
		{
			// The second line carries four two-character codes at offsets 0, 3, 6 and 9, e.g.
			// "AM,NA,CB,CB" gives MM=AM, GP=NA, GO=CB, GE=CB.
			string[] txt = adsStatus.text.Split("\n"[0]);

			PlayerPrefs.SetString("MM", txt[1].Substring(0, 2));
			PlayerPrefs.SetString("GP", txt[1].Substring(3, 2));
			PlayerPrefs.SetString("GO", txt[1].Substring(6, 2));
			PlayerPrefs.SetString("GE", txt[1].Substring(9, 2));
			
			if(Application.platform != RuntimePlatform.Android)
			{
				print("Main Menu = " + PlayerPrefs.GetString("MM"));
				print("Game Play = " + PlayerPrefs.GetString("GP"));
				print("Game Over = " + PlayerPrefs.GetString("GO"));
				print("Game Exit = " + PlayerPrefs.GetString("GE"));
			}
		}
		else
		{
			print ("No URL Found Or Internet Connectivity!");
			
			// Defaults are written only when no code was ever stored, so codes from an earlier
			// successful download survive a failed fetch.
			if(PlayerPrefs.GetString("MM") == string.Empty)
			{
				PlayerPrefs.SetString("MM", "AM");
				PlayerPrefs.SetString("GP", "NA");
				PlayerPrefs.SetString("GO", "CB");
				PlayerPrefs.SetString("GE", "CB");
			}
		}
		#endregion
	}

	void exitGameF()
	{
		if(exitGame == false){
			exitGame = true;
			
			//Ad Config
			if(PlayerPrefs.GetString("GE") == "AM")
			{
				AMInterstitial.ShowInterstitial();
			}
			if(PlayerPrefs.GetString("GE") == "CB")
			{
				// With no cached ChartBoostAndroid ad, it falls back to AMInterstitial and
				// requests a cache for the next exit.
				if(ChartBoostAndroid.hasCachedInterstitial(null))
				{
					ChartBoostAndroid.showInterstitial(null);
				}
				else
				{
					AMInterstitial.ShowInterstitial();
					ChartBoostAndroid.cacheInterstitial(null);
				}
			}
		}
		else
		{
			//Exit
			exitGame = false;
			
			Application.Quit();
		}
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			exitGameF();
			// audioPlayer is found in Start, so the scene needs a GameObject named "audioPlayer".
			audioPlayer.playSound("button");
		}
	}

	void OnGUI()
	{
		#region Start Button
		if(GUI.Button(new Rect(sw/3.62f, sh/1.54f, sw/2.17f, sh/10.83f), "", StartButton))
		{
			audioPlayer.playSound("button");
			
			Application.LoadLevel("chooseRace");

			loadingB = true;
		}
		#endregion

		#region Mission Button
		if(GUI.Button(new Rect(sw/3.62f, sh/1.33f, sw/4.27f, sh/14.39f), "", MissionButton))
		{
			audioPlayer.playSound("button");
			
			Application.LoadLevel("achievements");

			loadingB = true;
		}
		#endregion

		#region More Button
		if(GUI.Button(new Rect(sw/1.77f, sh/1.33f, sw/4.27f, sh/14.39f), "", MoreButton))
		{
			audioPlayer.playSound("button");

			// Shows nothing when no ad is cached; after showing one it caches the next.
			if(ChartBoostAndroid.hasCachedInterstitial(null))
			{
				ChartBoostAndroid.showInterstitial(null);
				ChartBoostAndroid.cacheInterstitial(null);
			}
		}
		#endregion

		#region Settings Button
		if(GUI.Button(new Rect(sw/2.57f, sh/1.10f, sw/7.97f, sh/14.39f), SettingButton, emptyStyle))
		{
			audioPlayer.playSound("button");

			Application.LoadLevel("settings");

			loadingB = true;
		}
		#endregion

		#region Free Coins Button
		// On Android this sets "isEarning" to "true", which makes OnGUI cover the whole screen
		// with the server texture; nothing in this class clears it.
		if(GUI.Button(new Rect(sw/24, sh/1.13f, sw/3.2f, sh/11.1f), "", emptyStyle))
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				TapjoyPlugin.ShowOffers();
				
				SDKControl.getFC = true;

				PlayerPrefs.SetString("isEarning","true");
			}
			else
			{
				print("Please Use Android To Run This Function");
			}
		}
		#endregion
	
		#region Rate Us Button
		if(GUI.Button(new Rect(sw/2.41f, sh/1.21f, sw/4.27f, sh/14.39f), "", emptyStyle))
		{
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
			Application.OpenURL("market://details?id=night.city.race");
		}
		#endregion

		#region Help Button
		if(GUI.Button(new Rect(sw/1.90f, sh/1.10f, sw/7.97f, sh/14.39f),"",emptyStyle))
		{
			Application.LoadLevel("help");
			loadingB = true;
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
		}
		#endregion

		// The overlays are drawn after the buttons so they render on top of them.
		if(loadingB == true)
		{
			GUI.DrawTexture(new Rect(sw/2-100, sh/2-100, 200, 200), loading);
		}

		string isEarning = PlayerPrefs.GetString("isEarning");
		if(isEarning == "true")
		{
			GUI.Box(new Rect(0,0,sw,sh),server);
		}

		// After the first Back press the exit window offers rate, exit and more.
		if(exitGame == true)
		{
			windowRect = GUI.Window(0, windowRect, dataWindow, "");
		}
	}

	/// <summary>
	/// Button rects are relative to windowRect; at 350x200 rate sits at (10,145), exit at (190,145)
	/// and more at (75,30).
	/// </summary>
	void dataWindow(int windowID)
	{
		#region Rate Button
		if(GUI.Button(new Rect(10,(windowRect.height-55),150,40),"",rateStyle))
		{
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
			Application.OpenURL("market://details?id=night.city.race");
		}
		#endregion

		#region Exit Button
		// Quits at once, without the second Escape press that exitGameF needs.
		if(GUI.Button(new Rect(windowRect.width-160,(windowRect.height-55),150,40),"",exitStyle))
		{
			audioPlayer.playSound("button");
			
			//Exit the game
			Application.Quit();
		}
		#endregion

		#region More Button
		if(GUI.Button(new Rect(windowRect.width/2-100,30,200,50),"", moreStyle))
		{
			audioPlayer.playSound("button");

			if(ChartBoostAndroid.hasCachedInterstitial(null))
			{
				ChartBoostAndroid.showInterstitial(null);
				ChartBoostAndroid.cacheInterstitial(null);
			}
		}
		#endregion
	}
}
