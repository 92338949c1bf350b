/*
 * Runs the results screen after a race. Start reads the race results from PlayerPrefs, turns the
 * score into a percentage of the current level's target, saves the new level and XP, and may show
 * an interstitial ad. Update counts the displayed numbers up toward those results, and OnGUI draws
 * them with navigation buttons. Until "dontShow" is "true", a navigation button stores its
 * destination in comeFrom and opens a rating window, whose buttons call nextFun to load it.
 */
using UnityEngine;
public class endGame : MonoBehaviour {
	public GUISkin skin;
	public GUIStyle detailsStyle,plStyle,coinsStyle,leaderStyle,coinsScore,xpStyle,levelStyle;
	public Texture rateBtn,menuBtn,raceBtn,selectCar,moreBtn,buyBtn,server,loading;
	Rect windowRect = new Rect(Screen.width/2-150,Screen.height/2-150,300,300);
	public Texture rateUs;
	bool loadingB;
	bool showPop;
	float xp;
	float gotXP;
	int level,scoreForLevel,scorePerLevel=2000;
	string comeFrom;
	int score,coins,highScore,bonus;
	int timerM,timerS;
	/// <summary>
	/// Displayed values start at 0, and Update moves them toward score, coins, highScore and bonus,
	/// so the results count up on screen.
	/// </summary>
	int score2,coins2,highScore2,bonus2;
	string playerName;
	void Start ()
	{
		playerName = PlayerPrefs.GetString("PlayerName");
		bonus = PlayerPrefs.GetInt("bonus");
		score = PlayerPrefs.GetInt("score")+bonus;
		coins  = PlayerPrefs.GetInt("coins");
		highScore = PlayerPrefs.GetInt("highScore");
		timerM = PlayerPrefs.GetInt("timerM");
		timerS = PlayerPrefs.GetInt("timerS");
		if (!PlayerPrefs.HasKey("dontShow")) {
			PlayerPrefs.SetString("dontShow","false");
		}
		level = PlayerPrefs.GetInt("level");
		// A missing level key reads as 0, so it is stored as level 1 and read back on the next
		// line.
		if (level == 0) {
			PlayerPrefs.SetInt("level",1);
		}
		level = PlayerPrefs.GetInt("level");
		xp = PlayerPrefs.GetFloat("xp");
		if (level == 1) {
			scoreForLevel = 4000;
			// Integer division happens before the result becomes a float, so XP is a whole
			// percentage: score 3000 gives 300000/4000 = 75, and 3999 gives 99.
			gotXP = score*100/scoreForLevel;
			// Reaching 100% raises the level by one and starts it at 0 XP. Surplus XP is
			// dropped and never carried into the next level.
			if(gotXP+xp>=100f)
			{
				PlayerPrefs.SetInt("level",level+1);
				PlayerPrefs.SetFloat("xp",0);
			}
			else
			{
				PlayerPrefs.SetFloat("xp",gotXP+xp);
			}
		}	
		else
		{
			// Above level 1 the target is level*2000+2000, so level 3 needs 8000 points and a
			// score of 2000 adds 25 XP.
			scoreForLevel = level*scorePerLevel+2000;
			gotXP = score*100/scoreForLevel;
			if(gotXP+xp>=100f)
			{
				PlayerPrefs.SetInt("level",level+1);
				PlayerPrefs.SetFloat("xp",0);
			}
			else
			{
				PlayerPrefs.SetFloat("xp",gotXP+xp);
			}
		}
		// Re-read so the screen shows the level and XP just saved.
		xp = PlayerPrefs.GetFloat("xp");
		level = PlayerPrefs.GetInt("level");
		// The "GO" key picks which ad network shows an interstitial on arrival; any other value
		// shows none.
		if (PlayerPrefs.GetString("GO")=="AM") {
			AMInterstitial.ShowInterstitial();
		}
		if (PlayerPrefs.GetString("GO")=="CB") {
			ChartBoostAndroid.showInterstitial(null);
		}

		
	}
	void Update ()
	{
		// Once the rating choice is settled, Escape goes straight to scene 0; otherwise it toggles
		// the rating window, aiming it at the menu.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (PlayerPrefs.GetString("dontShow")=="true") {
				Application.LoadLevel(0);
			}
			else{
				if (showPop) {
					showPop = false;
				}
				else{
					comeFrom = "menu";
					showPopF();
				}
			}
		}
		if (score2 < score) {
			// Adds 1% of the target plus one each frame, so it reaches the target within 100
			// frames. It may pass the target for one frame before the else branch clamps it.
			score2+=score/100+1;
		}
		else
		{
			score2 = score;
		}

		if (coins2 < coins) {
			coins2+=coins/100+1;
		}
		else
		{
			coins2 = coins;
		}
		if (highScore2 < highScore) {
			highScore2+=highScore/100+1;
		}
		else
		{
			highScore2 = highScore;
		}
		// The bonus counts up by a flat 5 per frame rather than by a share of its target.
		if (bonus2 < bonus) {
			bonus2+=5;
		}
		else
		{
			bonus2=bonus;
		}

	}
	void OnGUI ()
	{
		float w = Screen.width;
		float h = Screen.height;
		GUI.skin = skin;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.Box(new Rect(w/6.85f,h/2.05f,w/1.42f,h/12),"Level: "+level,plStyle);
		GUI.Box(new Rect(w/6.85f,h/1.74f,w/1.42f,h/12),"XP: "+xp.ToString()+"%",xpStyle);

		GUI.Box(new Rect(w/8,h/6.82f,w/3,h/12),"Score: ");
		GUI.Box(new Rect(w/1.8f,h/6.82f,w/3,h/12),""+score2,detailsStyle);
		
		GUI.Box(new Rect(w/8,h/4.2f,w/3,h/12),"Coins: ");
		GUI.Box(new Rect(w/1.8f,h/4.2f,w/3,h/12),""+coins2,detailsStyle);
		
		GUI.Box(new Rect(w/8,h/3.02f,w/3,h/12),"Time: ");
		GUI.Box(new Rect(w/1.8f,h/3.02f,w/3,h/12),timerM+" : "+timerS,detailsStyle);

		// On Android this opens the offer wall and sets isEarning to "true", which makes OnGUI
		// draw the server texture over the screen every frame while the key stays "true".
		if (GUI.Button(new Rect(w/3.49f,h/1.5f,w/2.31f,h/12),"",coinsStyle))
		{
			if (Application.platform == RuntimePlatform.Android) {
				TapjoyPlugin.ShowOffers();
				SDKControl.getFC = true;
				PlayerPrefs.SetString("isEarning","true");
			}
			else{
				print ("Please Use Android To Run This Function");
			}
		}
		if (GUI.Button(new Rect(w/20,h/1.15f,w/2.31f,h/9.86f),menuBtn))
		{
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
			if (PlayerPrefs.GetString("dontShow")=="true") {
				Application.LoadLevel(0);
				loadingB=true;
			}
			else{
				comeFrom = "menu";
				showPopF();
			}
		}
		if (GUI.Button(new Rect(w/1.97f,h/1.15f,w/2.31f,h/9.86f),moreBtn))
		{
			if (ChartBoostAndroid.hasCachedInterstitial(null))
			{
				ChartBoostAndroid.showInterstitial(null);
				ChartBoostAndroid.cacheInterstitial(null);
			}

		}
		if (GUI.Button(new Rect(w/1.97f,h/1.29f,w/2.31f,h/9.86f),raceBtn))
		{
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
			if (PlayerPrefs.GetString("dontShow")=="true") {
				loadingB=true;
				// Mode 0 loads the normal race, 1 the kid race, and any other value the police
				// mode; nextFun uses the same mapping.
				int mode = PlayerPrefs.GetInt("mode");
				if(mode ==0)
				{
					Application.LoadLevel("motoRacing");
				}
				else if(mode ==1)
				{
					Application.LoadLevel("motoRacingKid");
				}
				else
				{
					Application.LoadLevel("policeMode");
				}
			}
			else{
				comeFrom = "raceAgain";
				showPopF();
			}
		}
		if (GUI.Button(new Rect(w/20,h/1.29f,w/2.31f,h/9.86f),selectCar)) {
			if (PlayerPrefs.GetString("dontShow")=="true") {
				Application.LoadLevel("playerSelect");
				loadingB=true;
			}
			else{
				comeFrom = "playerSelect";
				showPopF();
			}
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
		}
		// Start writes "false" only when the key is missing, so the window stays hidden once a
		// rating choice has set "true".
		if (showPop && PlayerPrefs.GetString("dontShow")=="false") {
			windowRect = GUI.Window (0, windowRect, dataWindow, "Rate Us");
		}
		string earning = PlayerPrefs.GetString("isEarning");
		if (earning == "true") {
			GUI.Box(new Rect(Screen.width/2-server.width/2,Screen.height/2-server.height/2,server.width,server.height),server);
		}
		if (loadingB) {
			GUI.DrawTexture(new Rect(Screen.width/2-200,Screen.height/2-200,400,400),loading);
		}

	}

	void showPopF()
	{
		if (!showPop) {
			showPop = true;
		}
	}
	/// <summary>
	/// Three unlabelled buttons sit over the rateUs image. The first opens the store page and the
	/// second declines; both set "dontShow" to "true" so later navigation skips the window. The
	/// third only hides it. Each then continues to comeFrom's destination.
	/// </summary>
	void dataWindow(int windowID)
	{
		GUI.DrawTexture(new Rect(0,0,windowRect.width,windowRect.height),rateUs);
		Rect size = windowRect;
		// Each button is two thirds of the window wide and centred: for the 300-pixel window, x =
		// 150-100 = 50 and width 200.
		if (GUI.Button(new Rect(size.width/2-size.width/1.5f/2,size.height/3f,size.width/1.5f,size.height/5.5f),""))
		{
			Application.OpenURL("market://details?id=APP_PACKAGE_ID");
			PlayerPrefs.SetString("dontShow","true");
			nextFun();
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
		}
		if (GUI.Button(new Rect(size.width/2-size.width/1.5f/2,size.height/1.85f,size.width/1.5f,size.height/5.5f),""))
		{
			PlayerPrefs.SetString("dontShow","true");
			nextFun();
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
		}
		if (GUI.Button(new Rect(size.width/2-size.width/1.5f/2,size.height/1.35f,size.width/1.5f,size.height/5.5f),""))
		{
			showPop = false;
			nextFun();
			GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
		}
	}
	void nextFun()
	{
		loadingB=true;
		switch (comeFrom) {
		// comeFrom names the navigation button that opened the window; a value matching no case
		// loads nothing.
		case "playerSelect":
			Application.LoadLevel("playerSelect");
			break;
		case "menu":
			Application.LoadLevel(0);
			break;
		case "raceAgain":
			int mode2 = PlayerPrefs.GetInt("mode");
			if(mode2 ==0)
			{
				Application.LoadLevel("motoRacing");
			}
			else if(mode2 ==1)
			{
				Application.LoadLevel("motoRacingKid");
			}
			else
			{
				Application.LoadLevel("policeMode");
			}
			break;
		}

	}
}
