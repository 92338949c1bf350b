/*
 * Controls a race scene. Start resets the static race state, which outlives scene reloads, applies
 * the saved mute setting, activates the vehicle named by "playerSelect" with its top speed, and
 * may show or cache an ad. Update handles pausing, runs the race clock and turns the vehicle's
 * distance along z into the score and high score. OnGUI draws the timer, lap, coins and score,
 * plus a pause menu whose buttons save coins and load other scenes.
 */
using UnityEngine;
public class gameManager : MonoBehaviour {
	public GUISkin skin,skin2;
	
	public GUIStyle resumeStyle,restartStyle,carSelectarStyle,chooseRaceStyle,mainMenuStyle;
	public static bool pause;
	public static bool shield;
	public static bool go;
	public static int score;
	public static int lapNum=1;
	public static int coins;
	public static int timerM;
	public static int timerS;
	public GameObject[] shields,rockets;
	public static float time1 = 1;
	public GameObject car1,car2,car3,car4,car5,car6;
	public GameObject heart;
	public static float maxVelocity;
	public GameObject policePrefab;
	public Transform policePosition;
	public static string carStatus;
	private GameObject CarObject;
	GameObject shieldObj;
	GameObject missionObj;
	float shieldTime;
	bool isPolice;
	int timer;
	bool isMute;
	float timer1;
	public Texture pauseTx;
	public Texture kidTex;
	public Texture muteTexture,unmuteTexture;
	Texture volTexture;
	public Texture counterTex;
	int shieldNum,rocketNum;
	public Joystick accelPad;
	int highScore;
	int currentLevel;
	void Start ()
	{
		// A value of 1 leaves audio playing; anything else, including a missing key, pauses all
		// audio.
		if (PlayerPrefs.GetInt("audioLis")==1) {
			AudioListener.pause = false;
		}
		else{
			AudioListener.pause =true;
		}
		timerM = 0;
		timerS = 0;
		go = true;
		pause = false;
		coins = PlayerPrefs.GetInt("coins");
		highScore = PlayerPrefs.GetInt("highScore");
		// Pausing sets the time scale to 0, and restart reloads this scene from the pause menu, so
		// it is reset here.
		Time.timeScale = 1;
		// Keeps the screen from sleeping during a race.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		shieldObj = GameObject.Find("shield");
		lapNum = 1;
		// Update finds the vehicle by this same name each frame, so the object must be named after
		// the saved value.
		carStatus= PlayerPrefs.GetString("playerSelect");
		// Each vehicle hides its own shield and rocket slot and sets its top speed.
		if (carStatus == "PlayerCar1") {
			car1.SetActiveRecursively(true);
			shields[0].SetActiveRecursively(false);
			rockets[0].SetActiveRecursively(false);
			shieldNum = 0;
			rocketNum =0;
			maxVelocity = 40;
		}
		else if(carStatus == "PlayerCar2")
		{
			car2.SetActiveRecursively(true);
			shields[1].SetActiveRecursively(false);
			rockets[1].SetActiveRecursively(false);
			shieldNum = 1;
			rocketNum =1;
			maxVelocity = 45;
		}
		else if(carStatus == "PlayerCar3")
		{
			car3.SetActiveRecursively(true);
			shields[2].SetActiveRecursively(false);
			rockets[2].SetActiveRecursively(false);
			shieldNum = 2;
			rocketNum =2;
			maxVelocity = 60;
		}
		else if(carStatus == "PlayerCar4")
		{
			car4.SetActiveRecursively(true);
			shields[3].SetActiveRecursively(false);
			rockets[3].SetActiveRecursively(false);
			shieldNum = 3;
			rocketNum =3;
			maxVelocity = 40;
		}
		else if(carStatus == "PlayerCar5")
		{
			car5.SetActiveRecursively(true);
			shields[4].SetActiveRecursively(false);
			rockets[4].SetActiveRecursively(false);
			shieldNum = 4;
			rocketNum =4;
			maxVelocity = 50;
		}
		else if(carStatus == "PlayerCar6")
		{
			car6.SetActiveRecursively(true);
			shields[5].SetActiveRecursively(false);
			rockets[5].SetActiveRecursively(false);
			shieldNum = 5;
			rocketNum =5;
			maxVelocity = 40;
		}
		currentLevel = PlayerPrefs.GetInt("currentLevel");
		missionObj = GameObject.Find("missions");
		if (PlayerPrefs.GetString("GP")=="AM") {
			AMInterstitial.ShowInterstitial();
		}
		if (PlayerPrefs.GetString("GP")=="CB") {
			ChartBoostAndroid.showInterstitial(null);
		}

		// Requests an interstitial only when none is cached, so one is ready for later.
		if (!ChartBoostAndroid.hasCachedInterstitial(null))
		{
			ChartBoostAndroid.cacheInterstitial(null);
		}
	}
	void Update () {

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape pauses only when not paused and no win screen shows; in any other case it
			// resumes play at normal speed.
			if (!pause && !missile_fire.showWin) {
				Time.timeScale=0;
				pause = true;
			}
			else
			{
				pause = false;
				Time.timeScale=1;
			}
		}
		if (go) {
			// timer1 holds the seconds of the current minute; a time scale of 0 gives zero
			// deltaTime, so the clock stops while paused.
			timer1+=Time.deltaTime;
			timerS =  Mathf.RoundToInt(timer1);
			// When the rounded seconds pass 59 the minute advances and timer1 restarts at 0.
			if (timerS>59) {
				timerM++;
				timer1 = 0;
			}
		}
		float carZpos = GameObject.Find(carStatus).transform.position.z;
		// Score is the vehicle's z rounded, so z 1234.6 gives 1235; a z of 0 or below leaves the
		// last score.
		if (carZpos>0) {
			score = Mathf.RoundToInt(carZpos);
		}
		// highScore is the value loaded in Start, so once the race score reaches it the key is
		// rewritten every frame.
		if (highScore <= score) {
			PlayerPrefs.SetInt("highScore",score);
		}

	
	}
	void OnGUI () 
	{
		GUI.skin = skin;
		GUI.Box(new Rect(Screen.width-150,95,140,30),""+timerM+" : "+timerS);
		GUI.Box(new Rect(Screen.width-150,130,140,30),"Lap: "+lapNum);
		// Coins show only in modes 0 and 2; mode 1 shows the kid badge instead.
		if (carCollision.mode == 0 || carCollision.mode == 2) {
			GUI.Box(new Rect(10,165,140,50),"  "+coins);
			GUI.Box(new Rect(10,165,140,50),counterTex);
		}
		GUI.Box(new Rect(10,95,140,30),""+score);
		if (carCollision.mode == 1) {
			GUI.DrawTexture(new Rect(10,130,100,50),kidTex);
		}
		if (pause) {
			if (GUI.Button(new Rect(Screen.width/2-150,145,300,60),"",resumeStyle)) {
				GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
				pause = false;
				Time.timeScale=1;
			}
			if (GUI.Button(new Rect(Screen.width/2-150,210,300,60),"",restartStyle)) {
				GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
				Application.LoadLevel(Application.loadedLevel);
				// Each exit from the pause menu saves the static coin count.
				PlayerPrefs.SetInt("coins",coins);
			}
			if (GUI.Button(new Rect(Screen.width/2-150,275,300,60),"",carSelectarStyle)) {
				GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
				Application.LoadLevel("playerSelect");
				PlayerPrefs.SetInt("coins",coins);

			}
			if (GUI.Button(new Rect(Screen.width/2-150,340,300,60),"",chooseRaceStyle)) {
				GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
				Application.LoadLevel("chooseRace");
				PlayerPrefs.SetInt("coins",coins);
				
			}
			if (GUI.Button(new Rect(Screen.width/2-150,405,300,60),"",mainMenuStyle)) {
				GameObject.Find("audioPlayer").GetComponent<changeSoundWithScene>().playSound("button");
				Application.LoadLevel("mainMenu");
				PlayerPrefs.SetInt("coins",coins);
			}
		}
	}
}
