// The start: it does the host's part. It builds the objects of each scene, then reads commands from
// standard input, one a line, and drives the frames and the input with them (see the README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
	// The build order: a scene's index is what Application.loadedLevel tells.
	static readonly string[] scenes = { "mainMenu", "chooseRace", "playerSelect", "motoRacing", "motoRacingKid", "policeMode", "endGame", "achievements", "settings", "help" };
	/// <summary>
	/// Field types that Placeholders fills. The match is on the exact declared type, so a field of
	/// a Texture subclass not in this list stays null.
	/// </summary>
	static readonly Type[] art = { typeof(GUIStyle), typeof(GUISkin), typeof(Texture), typeof(Texture2D), typeof(Font) };

	static void Main(string[] args)
	{
		// Makes float.Parse in commands and the numbers the game prints use a dot on any machine,
		// so "pref float music 0.9" and the printed "music=0.9" read the same everywhere.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Without this flag the platform keeps the enum's first value, LinuxPlayer.
		if (args.Contains("--android")) Application.platform = RuntimePlatform.Android;
		string line;
		// Stops at end of input or once a quit was asked for, even with commands still unread.
		while (!Application.quitting && (line = Console.ReadLine()) != null)
		{
			// Runs of spaces collapse, so no argument comes out empty.
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				// A bad or missing argument, an unknown scene or an object name that is not found
				// throws here. It is printed, and the next line is still read.
				if (w.Length > 0) Command(w);
			}
			catch (Exception e)
			{
				Console.WriteLine("cannot do: " + line + " (" + e.Message + ")");
			}
		}
	}

	static void Command(string[] w)
	{
		switch (w[0])
		{
			case "load": Load(w[1]); break;
			case "frames": Frames(int.Parse(w[1])); break;
			case "key": Press(w[1], 1); break;
			case "hold": Press(w[1], int.Parse(w[2])); break;
			// Holds a finger on the named pad for the given frames, then lifts it. The object
			// needs a Joystick component.
			case "touch":
				Joystick pad = Find(w[1]).GetComponent<Joystick>();
				pad.fingerDown = true;
				Frames(int.Parse(w[2]));
				pad.fingerDown = false;
				break;
			case "click": Click(w); break;
			case "pref":
				// Any kind other than int or float stores a string of the remaining words joined
				// by single spaces, so "pref string PlayerName Enter Name" saves "Enter Name".
				if (w[1] == "int") PlayerPrefs.SetInt(w[2], int.Parse(w[3]));
				else if (w[1] == "float") PlayerPrefs.SetFloat(w[2], float.Parse(w[3]));
				else PlayerPrefs.SetString(w[2], string.Join(" ", w.Skip(3)));
				break;
			case "prefs":
				foreach (var pref in PlayerPrefs.store) Console.WriteLine(pref.Key + "=" + pref.Value);
				break;
			case "move":
				Transform t = Find(w[1]).transform;
				// Only z changes; x and y are kept.
				t.position = new Vector3(t.position.x, t.position.y, float.Parse(w[2]));
				Frames(1);
				break;
			case "collide":
				// Every behaviour on the first object gets the message, with the second object as
				// what it hit.
				Host.Send(Find(w[1]), "OnCollisionEnter", new Collision { gameObject = Find(w[2]) });
				Frames(1);
				break;
			case "trigger":
				Host.Send(Find(w[1]), "OnTriggerEnter", Find(w[2]).GetComponent<Collider>());
				Frames(1);
				break;
			case "resume": Host.Broadcast("OnApplicationPause", false); break;
			case "screen":
				foreach (GUI.Call c in GUI.screen) Console.WriteLine(c.line);
				break;
			case "objects":
				foreach (GameObject o in Host.objects) Console.WriteLine(o.name + (o.active ? " active " : " inactive ") + o.transform.position);
				break;
			case "quit": Application.quitting = true; break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// Matches inactive objects too, unlike GameObject.Find. It gives null for an unknown name,
	/// which makes the callers throw.
	/// </summary>
	static GameObject Find(string name) { return Host.objects.Find(o => o.name == name); }

	static void Frames(int n)
	{
		// A scene asked for during a frame loads before the next frame, so the rest of the count
		// runs in the new scene. For example, "frames 5" with a LoadLevel on the second frame runs
		// three frames there.
		for (int i = 0; i < n && !Application.quitting; i++)
		{
			Host.Frame();
			object level = Application.levelToLoad;
			if (level != null) Load(level is int index ? scenes[index] : (string)level);
		}
	}

	// Down on the first frame, held for the given frames, up on the next.
	static void Press(string name, int frames)
	{
		// Case-insensitive, but only names in the KeyCode enum parse.
		KeyCode key = Enum.Parse<KeyCode>(name, true);
		Input.held.Add(key);
		// Input.down is cleared at the end of each frame, so GetKeyDown is true only on the first
		// frame. "hold B 60" gives 60 held frames and GetKeyUp on the 61st.
		Input.down.Add(key);
		Frames(frames);
		Input.held.Remove(key);
		Input.up.Add(key);
		Frames(1);
	}

	// Aims at the last screen: the topmost button under the point, or the first with that name.
	static void Click(string[] w)
	{
		GUI.Call hit;
		if (w.Length > 2)
		{
			float x = float.Parse(w[1]), y = float.Parse(w[2]);
			// OrderBy keeps draw order among equal keys and puts window buttons last.
			// LastOrDefault therefore takes the last-drawn window button under the point, or else
			// the last-drawn other one. Edges are half-open: a button 100 wide at x 400 covers 400
			// up to, but not including, 500.
			hit = GUI.screen.Where(c => c.button && c.rect.x <= x && x < c.rect.x + c.rect.width && c.rect.y <= y && y < c.rect.y + c.rect.height).OrderBy(c => c.inWindow).LastOrDefault();
		}
		else hit = GUI.screen.FirstOrDefault(c => c.button && c.names.Contains(w[1]));
		// With no hit this stays null. Recorded lines are never null, so no button fires in that
		// frame.
		GUI.clicked = hit?.line;
		Frames(1);
	}

	static void Load(string name)
	{
		Application.levelToLoad = null;
		// Set before the check, so an unknown name leaves -1 behind.
		Application.loadedLevel = Array.IndexOf(scenes, name);
		if (Application.loadedLevel < 0) throw new ArgumentException(name);
		// Queued destroys, held keys and PlayerPrefs survive a load.
		Host.objects.Clear();
		Host.routines.Clear();
		Console.WriteLine("scene " + name);
		Add("audioPlayer", typeof(AudioSource), typeof(changeSoundWithScene)).GetComponent<changeSoundWithScene>().sounds = new[] { new AudioClip { name = "button" } };
		if (name == "mainMenu") Add("mainMenu", typeof(mainMenu));
		else if (name == "endGame") Add("endGame", typeof(endGame));
		else if (name.StartsWith("moto") || name == "policeMode") Race();
		else return;
		Add("SDKControl", typeof(SDKControl));
	}

	static void Race()
	{
		Joystick pad = Add("shootPad", typeof(Joystick)).GetComponent<Joystick>();
		// Prefabs are kept out of Host.objects, so they never run, move or turn up in lookups.
		// Instantiate adds each clone to that list.
		GameObject bullet = Prefab("bullet"), missile = Prefab("missileShot");
		GameObject[] cars = new GameObject[6], shields = new GameObject[6], rockets = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			cars[i] = Add("PlayerCar" + (i + 1), typeof(AudioSource), typeof(carCollision), typeof(firing), typeof(missile_fire));
			cars[i].active = false;
			firing gun = cars[i].GetComponent<firing>();
			gun.bullet = bullet;
			gun.speed = 2000;
			gun.destroyTime = 2;
			gun.shootPad = pad;
			missile_fire launcher = cars[i].GetComponent<missile_fire>();
			launcher.bullet = missile;
			launcher.speed = 1500;
			launcher.destroyTime = 3;
			launcher.shootPad = pad;
			shields[i] = Add("shield" + (i + 1));
			rockets[i] = Add("rocket" + (i + 1));
		}
		gameManager manager = Add("gameManager", typeof(gameManager), typeof(healthBar)).GetComponent<gameManager>();
		manager.car1 = cars[0];
		manager.car2 = cars[1];
		manager.car3 = cars[2];
		manager.car4 = cars[3];
		manager.car5 = cars[4];
		manager.car6 = cars[5];
		manager.shields = shields;
		manager.rockets = rockets;
		manager.accelPad = pad;
		Add("shield");
		Add("missions");
		Add("spawnPos");
		Add("activeTrigger").transform.position = new Vector3(0, 0, 100);
		// Index 0 of the track is never used.
		GameObject[] levels = new GameObject[4];
		for (int i = 1; i < 4; i++)
		{
			levels[i] = Add("segment" + i);
			// Only the first segment starts active.
			levels[i].active = i == 1;
		}
		Add("levelGenerator", typeof(levelGenerator)).GetComponent<levelGenerator>().levels = levels;
		Add("missile", typeof(Collider));
		Add("obstacle", typeof(Collider));
	}

	static GameObject Add(string name, params Type[] components)
	{
		GameObject o = new GameObject(name);
		// Fills art fields after construction, so values a component's field initializers set are
		// kept.
		foreach (Type type in components) Placeholders(o.AddComponent(type));
		Host.objects.Add(o);
		return o;
	}

	static GameObject Prefab(string name)
	{
		GameObject o = new GameObject(name);
		o.AddComponent(typeof(Rigidbody));
		return o;
	}

	// Art and styles are blank placeholders named after their fields.
	static void Placeholders(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.GetValue(c) != null || !art.Contains(f.FieldType)) continue;
			object placeholder = Activator.CreateInstance(f.FieldType);
			// GUIStyle is not a UnityEngine.Object, so its name is set through its own field.
			if (placeholder is GUIStyle style) style.name = f.Name;
			else ((Object)placeholder).name = f.Name;
			f.SetValue(c, placeholder);
		}
	}
}
