// The game's scenes and prefabs as the Unity scenes hold them: scene 1 the menu, scene 2 the game.
// Art and sound are blank placeholders. Fixed buttons are named after the handler they call.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Holds the remote ball prefab made by Game; it is null until the game scene is first built
	/// and is replaced on each later build.
	/// </summary>
	public static GameObject remoteBall;

	public static void Register()
	{
		Engine.scenes[1] = Menu;
		Engine.scenes[2] = Game;
	}

	/// <summary>
	/// The object is parented before it is deactivated; a null parent leaves it at the root, and
	/// active false hides it along with all its children.
	/// </summary>
	static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();

	/// <summary>
	/// Each name becomes a hidden child, in order, so the first name is index 0 of the array.
	/// </summary>
	static GameObject[] Panels(GameObject parent, params string[] names) => names.Select(n => Go(n, parent, false)).ToArray();

	/// <summary>
	/// Every control gets a collider for Program's lock check. Extra UIButtons come unwired,
	/// because only the first one gets the delegate. That delegate calls the method named by
	/// handler, or by the button's own name, on target: Button("Settings", main, menu) calls menu's
	/// Settings. A null target leaves no delegate.
	/// </summary>
	static GameObject Button(string name, GameObject parent, MonoBehaviour target, string handler = null, int buttons = 1)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<Collider>();
		for (int i = 0; i < buttons; i++)
			go.AddComponent<UIButton>();
		if (target)
			go.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, handler ?? name));
		return go;
	}

	/// <summary>
	/// The label child is named after the handler and is set before any choice, since UIPopupList
	/// writes each new value into it; Popup("Joystick", settings, menu, "Joys") calls menu's Joys
	/// on each change.
	/// </summary>
	static UIPopupList Popup(string name, GameObject parent, MonoBehaviour target, string label)
	{
		UIPopupList popup = Add<UIPopupList>(name, parent);
		popup.textLabel = Add<UILabel>(label, popup.gameObject);
		popup.onChange.Add(new EventDelegate(target, label));
		return popup;
	}

	static GameObject Prefab(string name)
	{
		GameObject go = Go(name);
		Engine.Prefab(go);
		return go;
	}

	/// <summary>
	/// Only the main panel and the tutorial window start visible; every other window is built
	/// hidden.
	/// </summary>
	static void Menu()
	{
		GameObject root = Go("UI Root");
		MainMenu menu = Go("Main menu").AddComponent<MainMenu>();
		MenuGUI gui = menu.gui = menu.gameObject.AddComponent<MenuGUI>();
		menu.skyboxMat = new Material();
		GameObject main = Go("Main panel", root);
		gui.mainPanelAlpha = main.AddComponent<TweenAlpha>();
		gui.googlePlayButton = Button("GooglePlayConnect", main, menu);
		gui.userLevelsButton = Button("OpenLevels", main, menu, null, 2);
		gui.editorButton = Button("OpenEditor", main, menu, null, 2);
		// The editor button is locked from the start: Program refuses to click it, and Show marks
		// it (locked).
		gui.editorButton.collider.enabled = false;
		gui.seasonsButton = Button("SeasonsBool", main, null, null, 2);
		// The seasons button has no click delegate; its UIToggle calls menu's SeasonsBool on
		// change. It is therefore driven with "toggle SeasonsBool on", and "off" does nothing
		// while it is still off.
		gui.seasonsButton.AddComponent<UIToggle>().onChange.Add(new EventDelegate(menu, "SeasonsBool"));
		foreach (string handler in new[] { "Settings", "OpenHighscore", "Scenario" })
			Button(handler, main, menu);
		gui.pointsLabel = Add<UILabel>("Cups", main);
		gui.starsLabel = Add<UILabel>("Stars", main);
		Add<UIToggle>("Music", main).gameObject.AddComponent<MusicController>();
		gui.groupMember = new Quest { gui = Go("Group quest", main) };
		gui.inviteFriends = new Quest { gui = Go("Invite quest", main) };
		gui.daily = new Quest { gui = Go("Daily quest", main) };
		gui.shopObject = Go("Shop window", root, false);
		gui.energy = Go("Energy window", root, false);
		gui.playerPageobject = Go("Player page window", root, false);
		GameObject settings = gui.settingsWindow = Go("Settings window", root, false);
		Button("CloseSettings", settings, menu);
		gui.everyplayToggle = Add<UIToggle>("Everyplay", settings);
		gui.everyplayToggle.onChange.Add(new EventDelegate(menu, "EveryPlay"));
		gui.joys = Popup("Joystick", settings, menu, "Joys").textLabel;
		gui.qualityPopup = Popup("Quality", settings, menu, "Quality");
		GameObject highscore = gui.highscoreObject = Go("Highscore window", root, false);
		foreach (string handler in new[] { "CloseHighscore", "Builders", "Gamers" })
			Button(handler, highscore, menu);
		GameObject levels = gui.levelsWindow = Go("Levels window", root, false);
		// Names are method names looked up on menu, so "CLoseLevels" stays spelled as it is.
		foreach (string handler in new[] { "NextPage", "PreviousPage", "CLoseLevels" })
			Button(handler, levels, menu);
		gui.currentPageLabel = Add<UILabel>("Page", levels);
		gui.userLevelsGrid = Add<UIGrid>("User levels grid", Add<UIScrollView>("Scroll view", levels).gameObject);
		GameObject scenario = gui.scenarioWindow = Go("Scenario window", root, false);
		Button("CloseScenario", scenario, menu);
		gui.scenarioCompletes = new GameObject[8];
		// Builds eight buttons, "1" to "8", matching the s1 to s8 prefs of VK.Awake; all of them
		// call LoadScenario, and scenarioCompletes[i] is the Complete mark under button i + 1.
		for (int i = 0; i < 8; i++)
			gui.scenarioCompletes[i] = Go("Complete", Button((i + 1).ToString(), scenario, menu, "LoadScenario"));
		GameObject editor = gui.editorWindow = Go("Editor window", root, false);
		Button("CreateLevel", editor, menu);
		Button("CloseEditor", editor, menu);
		gui.gridForLevelsInEditor = Add<UIGrid>("Editor grid", editor);
		// Slot 0 is the visible tutorial window itself; slots 1 to 6 are its hidden pages, each
		// next to a button TutorialN that calls menu's method of that name.
		gui.tutorial = new GameObject[7];
		gui.tutorial[0] = Go("Tutorial window", root);
		for (int i = 1; i < 7; i++)
		{
			Button("Tutorial" + i, gui.tutorial[0], menu);
			gui.tutorial[i] = Go("Tutorial page " + i, gui.tutorial[0], false);
		}
		Button("CloseTutorial", gui.tutorial[0], menu);
		OldVersion old = Go("Old version").AddComponent<OldVersion>();
		old.disable = new[] { main };
		old.myWindow = Go("Old version window", root, false);
		Button("OpenHelp", old.myWindow, old);

		GameObject userLevel = gui.userLevelInGridPrefab = Prefab("User level");
		userLevel.AddComponent<UIButton>();
		Button("Play", userLevel, null);
		Add<UILabel>("Stars", userLevel);
		Add<UILabel>("Level Name", userLevel);
		Go("RedHelp", userLevel, false);
		Add<UIPlayTween>("GoldHelp", userLevel, false).enabled = false;
		GameObject myLevel = gui.myLevelInGridPrefab = Prefab("My level");
		Add<UILabel>("Name", myLevel);
		Button("Edit", myLevel, null);
		Button("Release", myLevel, null);
		Go("Network", Button("Play", myLevel, null));
	}

	static void Game()
	{
		// The UI stands apart from the level, as on a layer of its own.
		GameObject root = Go("!UI Root");
		root.transform.localPosition = Vector3.up * 1000;
		GameGUI gui = root.AddComponent<GameGUI>();
		GameObject camera = Go("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<SSAOEffect>();
		// BallController sits on the camera and gets the game GUI directly; Checkpoint and
		// FinishBlock find it by type.
		BallController control = camera.AddComponent<BallController>();
		control.gui = gui;
		// Both layers start hidden; LevelEditor.Awake shows the editor layer only in editor mode.
		GameObject layer = gui.guiLayer = Go("GUI layer", root, false);
		gui.levelEditorGUILayer = Go("Level editor layer", root, false);
		gui.joyH = Add<Joystick>("Joy H", root);
		gui.joyV = Add<Joystick>("Joy V", root);
		gui.joyO = Add<Joystick>("Joy O", root);
		gui.levelNameLabel = Add<UILabel>("Level name", layer);
		gui.scorelabel = Add<UILabel>("Score", layer);
		gui.levelHighscoreLabel = Add<UILabel>("Level highscore", layer);
		gui.releaseHelp = Add<UITweener>("Release help", layer);
		// The countdown tweens are in play order: index 0 is "Countdown 3" and index 3 is
		// "Countdown Go".
		gui.gameStartTweens = new[] { "3", "2", "1", "Go" }.Select(n => Add<UITweener>("Countdown " + n, layer)).ToArray();
		gui.recordingIcon = Go("Recording icon", root);
		foreach (string handler in new[] { "Exit", "TryAgain", "ChangeType", "FullScreen" })
			Button(handler, root, control);
		gui.reallyRelease = Go("Really release window", root, false);
		Button("ReallyRelease", gui.reallyRelease, control);
		GameObject complete = gui.completeWindow = Go("Complete window", root, false);
		gui.levelCompleteLabel = Add<UILabel>("Level complete", complete);
		gui.currentHighscore = Add<UILabel>("Current highscore", complete);
		// vote[0] holds five star buttons named 1 to 5, all calling SelectStar; vote[1] is the
		// thanks panel.
		gui.vote = Panels(complete, "Vote panel", "Thanks panel");
		for (int i = 1; i <= 5; i++)
			Button(i.ToString(), gui.vote[0], control, "SelectStar");
		// The four record panels in order, indexes 0 to 3: no record, record, own level, not
		// completed.
		gui.haveRecord = Panels(complete, "No record panel", "Record panel", "Own level panel", "Not completed panel");
		gui.oneCube = Panels(complete, "One cube icon panel", "One cube text panel");
		gui.threeCube = Panels(complete, "Three cubes icon panel", "Three cubes text panel");

		// Checkpoint and FinishBlock react only to a collider whose object is named "Ball", so
		// this name has to stay.
		GameObject ball = control.myBall = Go("Ball");
		ball.AddComponent<Collider>();
		ball.AddComponent<Renderer>();
		ball.AddComponent<AudioSource>();
		ball.AddComponent<ObjectByoacity>().splashPrefab = Prefab("Splash");
		BallSoundController sound = ball.AddComponent<BallSoundController>();
		sound.walkSound = Clips("Roll", 3);
		sound.paperHits = Clips("Paper hit", 3);
		sound.woodHits = Clips("Wood hit", 3);
		sound.stoneHits = Clips("Stone hit", 3);
		sound.extra = Clips("Extra", 2);
		control.shadow = Go("Shadow");
		// The five arrays run in parallel in the order Paper, Wood, Stone: the Wood entry pairs
		// force 5 with mass 1 and byoacity 1, and the Stone entry pairs force 15 with mass 3.
		control.materials = new[] { "Paper", "Wood", "Stone" }.Select(n => new Material { name = n }).ToArray();
		control.maximumForce = new[] { 0.25f, 5f, 15f };
		control.masses = new[] { 0.05f, 1f, 3f };
		control.byoacityArray = new[] { 0.1f, 1f, 0.1f };
		control.upDisplaceArray = new[] { 0f, 0f, 0f };
		LevelEditor editor = Go("Level editor").AddComponent<LevelEditor>();
		editor.gui = gui;
		// The order of the parts array gives the index each part has in a level string.
		editor.parts = Parts();

		remoteBall = Prefab("Remote ball");
		remoteBall.AddComponent<Collider>();
		remoteBall.AddComponent<Rigidbody>();
		remoteBall.AddComponent<Renderer>();
		remoteBall.AddComponent<BallPhotonView>().myBallName = Add<UILabel>("Name tag", remoteBall);
	}

	static AudioClip[] Clips(string name, int count) =>
		Enumerable.Range(1, count).Select(i => new AudioClip { name = name + " " + i, length = 0.5f }).ToArray();

	static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size, bool trigger = false)
	{
		GameObject go = Go(name, parent);
		go.transform.localPosition = position;
		Collider box = go.AddComponent<Collider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	static GameObject Point(GameObject parent, float height)
	{
		GameObject point = Go("Respawn point", parent);
		point.transform.localPosition = Vector3.up * height;
		return point;
	}

	static GameObject Part(string name, Vector3 size, string tag, bool trigger = false)
	{
		// Parts are root-level prefabs whose tag names the surface; LevelPart.index is filled in
		// when LevelEditor.Place copies one.
		GameObject part = Box(name, null, Vector3.zero, size, trigger);
		Engine.Prefab(part);
		part.tag = tag;
		part.AddComponent<Renderer>();
		part.AddComponent<LevelPart>();
		return part;
	}

	// Parts by LevelPart index; tiles are 4 x 1 x 4 with their top 0.5 above their position.
	static GameObject[] Parts()
	{
		Vector3 tile = new Vector3(4, 1, 4);
		GameObject start = Part("Start block", tile, "Stone");
		// The start's respawn point is 1.5 above the tile's centre, which is 1 above its top.
		start.AddComponent<StartBlock>().respawnPoint = Point(start, 1.5f);
		GameObject finish = Part("Finish", tile, "Stone");
		// The finish line is a trigger box of tile size centred 1 above the tile, so it spans
		// heights 0.5 to 1.5 and rests on the top face.
		Box("Finish line", finish, Vector3.up, tile, true).AddComponent<FinishBlock>();
		GameObject checkpoint = Part("Checkpoint", tile, "Stone");
		GameObject gate = Box("Checkpoint gate", checkpoint, Vector3.up, tile, true);
		// The gate's respawn point is 0.5 above the gate's centre, which is 1.5 above the part,
		// the same height as the start's.
		gate.AddComponent<Checkpoint>().respawnPoint = Point(gate, 0.5f);
		GameObject bonus = Part("Bonus", Vector3.one, "Untagged", true);
		bonus.AddComponent<Animator>();
		Bonus pickup = bonus.AddComponent<Bonus>();
		pickup.spheres = Enumerable.Range(0, 4).Select(i => Go("Sphere", bonus)).ToArray();
		for (int i = 0; i < 4; i++)
			pickup.spheres[i].transform.localPosition = new Vector3(i % 2 - 0.5f, 0, i / 2 - 0.5f) * 0.6f;
		pickup.startedDirections = new Vector3[4];
		GameObject breakable = Part("Breakable", Vector3.one, "Wood");
		breakable.AddComponent<BreakObject>().miniObjects = Panels(breakable, "Piece", "Piece", "Piece", "Piece");
		GameObject water = Part("Water", new Vector3(4, 0.2f, 4), "Water", true);
		// Index order: 0 start, 1 floor, 2 finish, 3 checkpoint, 4 bonus, 5 breakable, 6 water, 7
		// Vint; so "2,0,0,12,0" in a level string places a finish 12 along z.
		return new[] { start, Part("Floor", tile, "Stone"), finish, checkpoint, bonus, breakable, water, Part("Vint", tile, "Vint") };
	}
}
