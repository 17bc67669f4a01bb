// The start: does the Unity player's part. Starts the levels server stand-in, builds the scenes, runs
// frames and takes typed commands as the player's clicks, touches and keys.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	const string Help = "commands: click NAME | click PARENT/NAME | toggle NAME on|off | choose NAME VALUE | joy X Y | key KEY... | wait SECONDS | pref KEY VALUE | show | quit";

	// Saved prefs come as KEY=VALUE, what an earlier run would have left.
	public static void Boot(params string[] prefs)
	{
		Engine.Reset();
		// The listener's address ends in a slash, so VK appends page names such as GetData.php
		// straight onto it.
		VK.server = new LevelServer().url;
		// VK's statics outlive a scene and any earlier Boot in the same process, so the level
		// data, player page and both counters start over here.
		VK.loadedLevelData = new LoadedLevelData();
		VK.playerPage = new PlayerPage();
		VK.points = VK.stars = 0;
		foreach (string pref in prefs)
			PlayerPrefs.SetString(pref.Split('=')[0], pref.Substring(pref.IndexOf('=') + 1));
		Scenes.Register();
		GameObject vk = new GameObject("VK");
		vk.AddComponent<AudioSource>().clip = new AudioClip { name = "Music", length = 120 };
		vk.AddComponent<VK>();
		Application.LoadLevel(1);
		// Lets the menu run for 0.2 seconds of frames before the first command arrives.
		Wait(0.2f);
	}

	static void Main(string[] args)
	{
		Boot(args);
		Console.WriteLine("Menu ready; " + Help);
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
		{
			try
			{
				Console.Write(Run(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	static void Wait(float seconds)
	{
		// Runs seconds / deltaTime frames, rounded to the nearest whole number and checked again
		// on every pass: with a deltaTime of 0.02, "wait 1" runs 50 frames, and zero or a negative
		// time runs none.
		for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
			Engine.Frame();
	}

	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	public static string Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case null:
				return "";
			case "show":
				return Show();
			case "wait":
				Wait(Number(words[1]));
				return "";
			case "click":
				Control(words[1]).SendMessage("OnClick");
				break;
			case "toggle":
				// Any word but "on" turns the toggle off; setting the value it already holds runs
				// no onChange delegate.
				Control(words[1]).GetComponent<UIToggle>().value = words[2] == "on";
				break;
			case "choose":
				Control(words[1]).GetComponent<UIPopupList>().value = string.Join(" ", words.Skip(2));
				break;
			case "pref":
				PlayerPrefs.SetString(words[1], string.Join(" ", words.Skip(2)));
				break;
			case "key":
				foreach (string key in words.Skip(1))
					Input.keys.Add(Enum.Parse<KeyCode>(key, true));
				break;
			case "joy":
				GameGUI gui = (GameGUI)Object.FindObjectOfType(typeof(GameGUI));
				// Drives every active stick: OnPress(false) centres it, then one drag of the given
				// fraction of its radius sets the axes, so "joy 0.5 -1" at radius 100 drags by
				// (50, -100) and leaves the axes at (0.5, -1) until the next joy; values past 1
				// are clamped.
				foreach (Joystick stick in new[] { gui.joyH, gui.joyV, gui.joyO }.Where(j => j.gameObject.activeInHierarchy))
				{
					stick.gameObject.SendMessage("OnPress", false);
					stick.gameObject.SendMessage("OnDrag", new Vector2(Number(words[1]) * stick.radius, Number(words[2]) * stick.radius));
				}
				break;
			default:
				return Help + "\n";
		}
		// Each acting command gets one frame to take effect, and then the pressed keys are
		// released.
		Engine.Frame();
		Input.keys.Clear();
		return "";
	}

	static GameObject Control(string path)
	{
		string[] names = path.Split('/');
		GameObject go = GameObject.Find(names[0]);
		foreach (string name in names.Skip(1))
			go = go ? go.transform.FindChild(name)?.gameObject : null;
		// A control is usable only if it is active in the hierarchy and any collider on it is
		// enabled, so "click OpenEditor" in the menu reports it as locked.
		if (!go || !go.activeInHierarchy)
			throw new Exception(path + " is not on screen");
		if (go.collider && !go.collider.enabled)
			throw new Exception(path + " is locked");
		return go;
	}

	static string On(bool value) => value ? "on" : "off";

	// A control as the screen shows it: its text or state, then its visible children in braces.
	static string Describe(Transform t)
	{
		GameObject go = t.gameObject;
		UILabel label = go.GetComponent<UILabel>();
		UIToggle toggle = go.GetComponent<UIToggle>();
		// Gives a line such as Music (off) or Page "3"; an empty label text is left out, and a
		// disabled collider adds (locked).
		string text = t.name + (label && label.text != "" ? " \"" + label.text + "\"" : "") + (toggle ? " (" + On(toggle.value) + ")" : "")
			+ (go.collider && !go.collider.enabled ? " (locked)" : "");
		string[] children = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(Describe).ToArray();
		return children.Length == 0 ? text : text + " { " + string.Join(", ", children) + " }";
	}

	static string Show()
	{
		StringBuilder text = new StringBuilder("scene " + Application.loadedLevel + "\n");
		// The menu's root is named "UI Root" and the game's "!UI Root", so the first of these that
		// exists is listed.
		foreach (Transform t in (GameObject.Find("UI Root") ?? GameObject.Find("!UI Root")).transform)
			if (t.gameObject.activeSelf)
				text.Append(Describe(t) + "\n");
		BallController control = (BallController)Object.FindObjectOfType(typeof(BallController));
		if (control)
			text.Append("ball " + control.myBall.transform.position + " type " + control.currentType + ", camera rotation " + control.cameraRotation + "\n");
		VK vk = (VK)Object.FindObjectOfType(typeof(VK));
		text.Append("music " + On(vk.audio.enabled) + ", banner " + On(BannerView.shown != null) + ", interstitial ad " + On(InterstitialAd.shown != null) + ", recording " + On(Everyplay.IsRecording())
			+ ", quality " + QualitySettings.GetQualityLevel() + ", full screen " + On(Screen.fullScreen)
			+ ", leaderboard " + SA_Singleton<GooglePlayManager>.instance.shownLeaderBoard + "\n");
		return text.ToString();
	}
}
