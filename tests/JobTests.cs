/*
 * Runs the built example as a child dotnet process for each test. It writes a command script to
 * the process's standard input, closes that input so the game's read loop ends, and then asserts
 * on everything the game printed. Run points http_proxy at a loopback listener: with a config,
 * Serve answers the first request with it in a 200 reply; without one, the listener is stopped
 * before the game starts, so the fetch cannot connect. The assembly attribute makes the tests run
 * one at a time. After and Count cut up and count the output text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the start as a person would: commands on its standard input (";" stands for a new
// line), its output read back. The menu's ad config fetch goes through a proxy on this machine,
// which serves the given config, or is closed when there is none.
public class JobTests
{
	/// <summary>
	/// Loads the menu and runs one frame, so its Start and first OnGUI have run and the last screen
	/// holds its buttons.
	/// </summary>
	const string Menu = "load mainMenu;frames 1;";

	static string Run(string commands, string config = null, string args = "")
	{
		// Port 0 lets the system choose a free port, read back from LocalEndpoint below.
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + args) { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["http_proxy"] = "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port;
		if (config == null) proxy.Stop();
		else Task.Run(() => Serve(proxy, config));
		using Process game = Process.Start(start);
		// Closing input makes the game's ReadLine return null, so it exits after the last command
		// and ReadToEnd can finish.
		game.StandardInput.Write(commands.Replace(";", "\n"));
		game.StandardInput.Close();
		// Reading all output before WaitForExit keeps a full output pipe from blocking the child
		// while the test waits on it.
		string output = game.StandardOutput.ReadToEnd();
		game.WaitForExit();
		proxy.Stop();
		return output;
	}

	static void Serve(TcpListener proxy, string config)
	{
		using TcpClient client = proxy.AcceptTcpClient();
		StreamReader request = new StreamReader(client.GetStream());
		// Skips the request line and headers up to the blank line; the GET carries no body.
		while (request.ReadLine() != "") { }
		StreamWriter reply = new StreamWriter(client.GetStream());
		// Content-Length counts characters, which equals the byte count for the ASCII configs used
		// here.
		reply.Write("HTTP/1.1 200 OK\r\nContent-Length: " + config.Length + "\r\nConnection: close\r\n\r\n" + config);
		reply.Flush();
	}

	// What the output holds after the last time that it shows the marker.
	static string After(string output, string marker) { return output.Substring(output.LastIndexOf(marker) + marker.Length); }
	/// <summary>
	/// Pieces minus one is the number of non-overlapping occurrences: "x;y;" split on ";" gives
	/// three pieces, so Count returns 2.
	/// </summary>
	static int Count(string output, string part) { return output.Split(part).Length - 1; }

	[Fact]
	public void FirstRunSavesDefaultsAndAnExistingSaveStays()
	{
		string output = Run(Menu + "prefs");
		foreach (string pref in new[] { "score=0", "coins=0", "mode=0", "highScore=0", "bonus=0", "timerM=0", "timerS=0", "car1=0", "car2=1", "car3=1", "car4=1", "car5=0", "car6=1", "audioLis=1", "missile=10", "iconAds=0", "music=0.9", "playerSelect=PlayerCar1", "PlayerName=Enter Name" })
			Assert.Contains(pref + "\n", output);
		// A save that already holds a score keeps it and gets no default coins.
		output = Run("pref int score 5;" + Menu + "prefs");
		Assert.Contains("score=5", output);
		Assert.DoesNotContain("coins=", output);
	}

	[Fact]
	public void AdsConfigIsFetchedOrFallsBackAndALaterVisitShowsTheMenuAd()
	{
		// The four codes on the second line are saved in order as MM, GP, GO and GE.
		string output = Run(Menu + "prefs", "ads\nCB AM NA AM\n");
		Assert.Contains("Main Menu = CB", output);
		foreach (string code in new[] { "MM=CB", "GP=AM", "GO=NA", "GE=AM" })
			Assert.Contains(code + "\n", output);
		// With the proxy closed, the fallback message is printed, the saved MM stays, and GP is
		// never written.
		output = Run("pref string MM CB;" + Menu + "prefs");
		Assert.Contains("No URL Found Or Internet Connectivity!", output);
		Assert.Contains("MM=CB", output);
		Assert.DoesNotContain("GP=", output);
		// After 1 + 600 frames of 1/60 s, the second menu starts at 602/60, about 10.03 s, which
		// is past the under-10 window for setting up ads.
		output = Run(Menu + "frames 600;load mainMenu;frames 1;prefs", null, "--android");
		// In a .NET regex "." does not match a newline, so these lines must come one after another
		// in this order.
		Assert.Matches("Chartboost: init .*\nChartboost: started\nChartboost: interstitial cached\nAds: started\nAdMob: SDK started .*\nNo URL Found", output);
		Assert.Contains("GE=CB", output);
		// The first line printed after the last menu load is the menu ad.
		Assert.Equal("AdMob: interstitial shown", After(output, "scene mainMenu\n").Split('\n')[0]);
	}

	[Fact]
	public void MenuButtonsLoadTheirScenesWithTheSoundAndTheLoadingImage()
	{
		string output = Run(Menu + "click StartButton;screen;" + Menu + "click MissionButton;" + Menu + "click SettingButton;" + Menu + "click 471 453");
		Assert.Contains("sound button\nscene chooseRace", output);
		Assert.Contains("DrawTexture 300,140 200x200 \"\" [loading]", output);
		Assert.Contains("sound button\nscene achievements", output);
		Assert.Contains("sound button\nscene settings", output);
		Assert.Contains("sound button\nscene help", output);
	}

	[Fact]
	public void MoreShowsACachedInterstitialAndCachesTheNext()
	{
		string output = Run(Menu + "click MoreButton;click MoreButton", null, "--android");
		// Cutting after the fallback message drops the startup cache line, so only the two clicks
		// are counted.
		Assert.Equal(2, Count(After(output, "Connectivity!"), "sound button\nChartboost: interstitial shown\nChartboost: interstitial cached"));
		// Without --android, a click on More prints nothing from Chartboost.
		Assert.DoesNotContain("Chartboost", After(Run(Menu + "click MoreButton"), "scene mainMenu"));
	}

	[Fact]
	public void RateUsOpensTheStorePage()
	{
		Assert.Contains("sound button\nOpenURL market://details?id=night.city.race", Run(Menu + "click 425 413"));
	}

	[Fact]
	public void FreeCoinsCoversTheMenuWithTheOfferWallUntilThePlayerComesBack()
	{
		// The point lies on the Free Coins button. The full-screen cover shows on the first screen
		// only and is gone once resume and a frame have run.
		string output = Run(Menu + "click 158 446;screen;resume;frames 1;screen", null, "--android");
		Assert.Contains("Tapjoy: offer wall shown", output);
		Assert.Equal(1, Count(output, "Box 0,0 800x480 \"\" [server]"));
		Assert.Contains("Please Use Android To Run This Function", Run(Menu + "click 158 446"));
	}

	[Fact]
	public void BackShowsTheExitAdAndWindowAndTheSecondBackQuits()
	{
		// Buttons in the exit window are clicked by their style names.
		string output = Run(Menu + "key Escape;screen;click rateStyle;click exitStyle");
		Assert.Contains("AdMob: interstitial shown\nChartboost: interstitial cached\nsound button", output);
		Assert.Contains("Window 92,120 350x200 \"\"", output);
		Assert.Contains("sound button\nOpenURL market://details?id=night.city.race\nsound button\nApplication.Quit", output);
		// Quit only sets a flag, so the frame that calls it still finishes and prints its sound.
		// Main then reads no further command, so the trailing frames and screen print nothing.
		Assert.EndsWith("sound button\nApplication.Quit\nsound button\n", Run(Menu + "key Escape;key Escape;frames 1;screen"));
	}

	[Fact]
	public void RaceStartShowsTheSavedVehicleAndHidesItsOwnSlots()
	{
		// The prefs are set before the load, so the race reads them in its Start. The sound line
		// names the car because its AudioSource has no clip.
		string output = Run(Menu + "pref string playerSelect PlayerCar4;pref int audioLis 0;pref string GP AM;load motoRacing;frames 1;objects;trigger PlayerCar4 missile");
		Assert.Contains("scene motoRacing\nAdMob: interstitial shown", output);
		foreach (string line in new[] { "PlayerCar4 active", "shield4 inactive", "rocket4 inactive", "PlayerCar1 inactive", "shield1 active", "rocket1 active" })
			Assert.Contains(line, output);
		Assert.Contains("sound PlayerCar4 (listener paused)", output);
	}

	[Fact]
	public void HudShowsTimeLapScoreAndCoinsOrTheKidPicture()
	{
		// 120 frames at 1/60 s give 2 s, which shows as "0 : 2". Moving the car to z 250 gives the
		// shown score and the saved highScore.
		string output = Run(Menu + "pref int coins 42;load policeMode;frames 120;move PlayerCar1 250;screen;prefs");
		foreach (string line in new[] { "Box 650,95 140x30 \"0 : 2\"", "Box 650,130 140x30 \"Lap: 1\"", "Box 10,95 140x30 \"250\"", "Box 10,165 140x50 \"  42\"", "highScore=250" })
			Assert.Contains(line, output);
		// Kid mode is asked for by mode 1.
		output = Run(Menu + "pref int mode 1;load motoRacingKid;frames 1;screen");
		Assert.Contains("DrawTexture 10,130 100x50 \"\" [kidTex]", output);
		Assert.DoesNotContain("counterTex", output);
	}

	[Fact]
	public void PauseOffersTheWaysOutAndEachSavesTheCoins()
	{
		// The coin count changed after the race began is replaced by the 50 the race started with
		// once it saves on leaving.
		string output = Run(Menu + "pref int coins 50;load motoRacing;frames 1;pref int coins 999;key Escape;screen;click mainMenuStyle;prefs");
		foreach (string style in new[] { "resumeStyle", "restartStyle", "carSelectarStyle", "chooseRaceStyle", "mainMenuStyle" })
			Assert.Contains("300x60 \"\" " + style, output);
		Assert.Contains("scene mainMenu", After(output, "mainMenuStyle"));
		Assert.Contains("coins=50", output);
		// Restart reloads the race. After 60 frames the clock reads 1 s and the pause buttons are
		// gone.
		output = Run(Menu + "load motoRacing;frames 1;key Escape;click restartStyle;frames 60;screen");
		Assert.Contains("\"0 : 1\"", After(output, "scene motoRacing"));
		Assert.DoesNotContain("resumeStyle", After(output, "scene motoRacing"));
		output = Run(Menu + "pref int missile 0;load motoRacing;frames 1;key M;key Escape;screen");
		Assert.DoesNotContain("resumeStyle", output);
	}

	[Fact]
	public void CollisionsFillTheBarAndAFullBarEndsTheRace()
	{
		// The single collide plus these six makes seven hits of 20 damage each, so 7 × 20 = 140
		// fills the bar. Once endGame has loaded, PlayerCar1 no longer exists, so any later
		// collide fails and the end scene loads only once.
		string collide = string.Concat(Enumerable.Repeat("collide PlayerCar1 obstacle;", 6));
		string output = Run(Menu + "load motoRacing;frames 60;move PlayerCar1 300;collide PlayerCar1 obstacle;screen;" + collide + "prefs");
		// After one hit the bar group is 20 pixels wide.
		Assert.Contains("Group 10,130 20x30", output);
		Assert.Equal(1, Count(output, "scene endGame"));
		foreach (string pref in new[] { "score=300", "coins=0", "timerM=0", "timerS=1" })
			Assert.Contains(pref, After(output, "scene endGame"));
		// Twelve hits in kid mode neither end the race nor draw the bar.
		output = Run(Menu + "pref int mode 1;load motoRacingKid;frames 1;" + collide + collide + "screen");
		Assert.DoesNotContain("scene endGame", output);
		Assert.DoesNotContain("Group", output);
	}

	[Fact]
	public void TrackSegmentsMoveAheadHideBehindAndWrap()
	{
		// Each lap moves the trigger to 5 and then to 100.
		string lap = "move activeTrigger 5;move activeTrigger 100;";
		// Segments lie 241.2 apart. After three laps segment1 leads at 3 × 241.2 = 723.6, and the
		// two behind it are hidden.
		string output = Run(Menu + "load motoRacing;frames 1;move activeTrigger 5;objects;" + lap + lap + lap + "objects");
		Assert.Contains("segment2 active 0,0,241.2", output);
		output = After(output, "segment1 active 0,0,0");
		foreach (string line in new[] { "segment1 active 0,0,723.6", "segment2 inactive 0,0,241.2", "segment3 inactive 0,0,482.4" })
			Assert.Contains(line, output);
	}

	[Fact]
	public void OnlyTheTankFiresBulletsAndTheyAreRemovedAfterTheirTime()
	{
		// Car 3 is the tank. Bullets last 2 s, which is 120 frames, so 130 more frames remove them
		// all.
		string output = Run(Menu + "pref string playerSelect PlayerCar3;load motoRacing;frames 1;hold B 60;objects;frames 130;objects");
		Assert.Equal(3, Count(output, "bullet(Clone) active"));
		// Clones are added after the scene's objects, so the text after the last levelGenerator
		// line is where the second listing's bullets would appear.
		Assert.DoesNotContain("bullet", After(output, "levelGenerator"));
		// The default car is not the tank, so B shows the notice once and fires nothing.
		output = Run(Menu + "load motoRacing;frames 1;hold B 5;screen;frames 200;screen");
		Assert.Equal(1, Count(output, "\"Unlimited bullet fire. Only for TANK\""));
		Assert.DoesNotContain("bullet(Clone)", output);
		Assert.Contains("bullet(Clone)", Run(Menu + "pref string playerSelect PlayerCar3;load motoRacing;frames 1;touch shootPad 60;objects", null, "--android"));
	}

	[Fact]
	public void MissilesSpendTheStockAndTheWindowSellsMoreOrSendsToTheOfferWall()
	{
		// Buying ten missiles takes 100 of the 150 coins, which leaves coins=50. In the second
		// race those 50 coins are too few, so the window offers free coins and its buy button goes
		// to the offer wall.
		string output = Run(Menu + "pref int coins 150;pref int missile 1;load motoRacing;frames 1;hold M 20;prefs;key M;click closeStyle;frames 1;screen;"
			+ "key M;screen;click buyStyle;hold M 20;trigger PlayerCar1 missile;prefs;pref int missile 0;load motoRacing;frames 1;key M;screen;click buyStyle");
		Assert.Contains("missile=0", output);
		Assert.Equal(2, Count(output, "Window 200,40 400x200"));
		Assert.Contains("Window 200,40 400x200 \"Buy 10 Missiles For 100 Coins\" winStyle", output);
		Assert.Contains("Window 200,40 400x200 \"Get Free Coins To Buy Missiles\" winStyle", output);
		Assert.Contains("coins=50", output);
		Assert.Contains("missile=9", output);
		Assert.Contains("Tapjoy: offer wall shown\nscene playerSelect", output);
	}

	[Fact]
	public void ResultsCountUpAndLevelUpOnce()
	{
		string output = Run(Menu + "pref int score 5000;pref int coins 57;pref int timerM 1;pref int timerS 5;load endGame;frames 1;screen;frames 100;screen;prefs;"
			+ "pref int score 60;pref int bonus 30;load endGame;frames 100;screen;prefs");
		// The output is split at the last endGame load so the two visits are checked apart.
		string later = After(output, "scene endGame");
		output = output.Substring(0, output.LastIndexOf("scene endGame"));
		Assert.Contains("scene endGame\nChartboost: interstitial shown", output);
		// On the first frame the results have not yet counted up to their saved values.
		Assert.Contains("\"1\" detailsStyle", output);
		Assert.Contains("\"Level: 2\"", output);
		output = After(output, "\"Level: 2\"");
		foreach (string line in new[] { "\"XP: 0%\"", "\"5000\" detailsStyle", "\"57\" detailsStyle", "\"1 : 5\" detailsStyle", "level=2", "xp=0" })
			Assert.Contains(line, output);
		foreach (string line in new[] { "\"Level: 2\"", "\"XP: 1%\"", "\"90\" detailsStyle", "level=2" })
			Assert.Contains(line, later);
	}

	[Fact]
	public void ResultsButtonsAskForARatingUntilRatedOrDeclined()
	{
		// The point lies on the rating window's rate button, which opens the store, returns to the
		// menu and saves dontShow.
		string output = Run(Menu + "load endGame;frames 1;click menuBtn;screen;click 400 217;prefs");
		Assert.Contains("Window 250,90 300x300 \"Rate Us\"", output);
		Assert.Contains("OpenURL market://details?id=APP_PACKAGE_ID\nsound button\nscene mainMenu", output);
		Assert.Contains("dontShow=true", output);
		// Each later visit declines or dismisses the rating window by its point, then the buttons
		// are checked for where they lead. With mode 2, the race button goes to the police mode.
		output = Run(Menu + "load endGame;frames 1;key Escape;click 400 340;load endGame;frames 1;click raceBtn;click 400 340;load endGame;frames 1;click selectCar;click 400 279;"
			+ "pref int mode 2;load endGame;frames 1;click raceBtn;load endGame;frames 1;key Escape;prefs");
		Assert.Contains("scene mainMenu", After(output, "scene endGame\n"));
		Assert.Contains("scene endGame\nChartboost: interstitial shown\nsound button\nscene mainMenu", output);
		Assert.Contains("dontShow=true", output);
		Assert.Contains("sound button\nscene motoRacing", output);
		Assert.Contains("sound button\nscene playerSelect", output);
		Assert.Contains("sound button\nscene policeMode", output);
	}
}
