/*
 * Runs the main menu scene. It shows or toggles the menu windows, stores settings in PlayerPrefs,
 * and each frame updates the user-levels and seasons buttons to match the Google Play connection.
 * The player's own levels live in PlayerPrefs under ownLevel0, ownLevel1 and so on, as
 * '#'-separated records of name, released flag, level data and record. RefreshEditor lists these
 * slots, SendMyLevels uploads unreleased ones after a connection, and EditLevel, PlayLevel and
 * ReleaseLevel fill VK.loadedLevelData and load scene 2. Online levels arrive through
 * RefreshLevelsWindow, which names each entry's Play button after its list position so click
 * handlers can find the level again.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class MainMenu : MonoBehaviour {

   /// <summary>
   /// Entries in the online user-levels grid. A position in this list is the name
   /// RefreshLevelsWindow gives each entry's Play button, and the click handlers parse that name
   /// back into an index.
   /// </summary>
   public List<UserLevel> levels;
   public MenuGUI gui;

   /// <summary>
   /// Cleared by ShowGameWindows.
   /// </summary>
   public bool request;

   /// <summary>
   /// Its _Blend property is eased toward 0 every frame in Update.
   /// </summary>
   public Material skyboxMat;
   /// <summary>
   /// Set true in Start after the frame waits. Until then Quality ignores popup change callbacks.
   /// </summary>
   bool loaded;

   public bool dailyCheck;

   int prepareToBuyType;
   int prepareToBuyItem;

   /// <summary>
   /// Looked up once in Start. The calls in this class otherwise go through VK's static members.
   /// </summary>
   private VK vk;
   private string connectionStatus;
   
   public void GooglePlayConnect()
   {
       // The editor has no Google Play service, so the connected handler runs directly to unlock
       // the online buttons. connect() is still called afterwards in both cases.
       if (Application.isEditor) {
            OnPlayerConnected();
		}
        GooglePlayConnection.instance.connect();
	}
	
	private void OnPlayerDisconnected() {
	}
	/// <summary>
	/// Handler for the player_connected event registered in Start. It unlocks the user-levels and
	/// seasons buttons, then starts uploading unreleased local levels.
	/// </summary>
	private void OnPlayerConnected() {


        connectionStatus = "Connected";
        // VK data is fetched only when some network is reachable. The uploads below start either
        // way.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            StartCoroutine(VK.GetData());
        }
        gui.googlePlayButton.SetActive(false);
        gui.userLevelsButton.collider.enabled = true;
        gui.userLevelsButton.GetComponent<UIButton>().UpdateColor(true);
        gui.seasonsButton.collider.enabled = true;
        gui.seasonsButton.GetComponent<UIButton>().UpdateColor(true);
        StartCoroutine(SendMyLevels());
	}
    /// <summary>
    /// Walks the ownLevel slots upward from 0 and stops at the first missing key, so a gap in
    /// numbering ends the scan. Uploads run one after another because each waits on its own
    /// request. The editor grid is rebuilt once all slots have been visited.
    /// </summary>
    IEnumerator SendMyLevels() {
        // Waits one second after the connected event before the first request.
        yield return new WaitForSeconds(1f);
        int lastIndex = 0;
        
        while (PlayerPrefs.HasKey("ownLevel" + lastIndex)) {
            char[] d = { '#' };
            string[] decodedLevel = PlayerPrefs.GetString("ownLevel" + lastIndex).Split(d);
            // Records with three or fewer fields are skipped.
            if (decodedLevel.Length > 3) {
               
                // A flag of "1" marks a level that was already released, so it is not sent again.
                if (decodedLevel[1] == "0") {
                    Debug.Log("Releasing..."+lastIndex);
                    string PHPPage = VK.server + "MobileReleaseLevel.php";
                    WWWForm userData = new WWWForm();

                    userData.AddField("viewer_id", VK.vk_id);
                    userData.AddField("name", decodedLevel[0]);
                    userData.AddField("data", decodedLevel[2]);
                    // hashSecret is the SHA256 of the VK id text followed by the record field. The
                    // record is also sent as a field of its own.
                    userData.AddField("hashSecret", VK.SHA256(VK.vk_id.ToString() + decodedLevel[3]));
                    userData.AddField("record", decodedLevel[3]);
                    WWW www = new WWW(PHPPage, userData);
                    yield return www;
                    
                    Debug.Log(www.text);
                    char[] dc1 = { '$' };
                    if (string.IsNullOrEmpty(www.error))
                    {
                        string[] decodedHash = www.text.Split(dc1);
                        
                        // A reply must be 'text$hash' with exactly one '$'. Anything else leaves
                        // the slot at flag 0, so it is sent again on the next connection.
                        if (decodedHash.Length == 2)
                        {

                            // The slot is marked released only when the hash part equals SHA256 of
                            // the text part.
                            if (decodedHash[1] == VK.SHA256(decodedHash[0]))
                            {
                                // Example: 'Hill#0#data#120' becomes 'Hill#1#data#120'. Name, data
                                // and record stay the same; only the flag changes.
                                PlayerPrefs.SetString("ownLevel" + lastIndex, decodedLevel[0] + "#" + 1 + "#" + decodedLevel[2] + "#" + decodedLevel[3]);
                            }
                            else {
                                Debug.Log("Input: " + decodedHash[1] + ", Real: " + VK.SHA256(VK.vk_id + decodedHash[0]));
                            }
                        }

                       
                    }
                    else
                    {
                        Debug.Log(www.text);
                    }
                }
            }
            lastIndex++;
        }
        // Rebuilding shows the network icon on slots that just changed to flag 1.
        RefreshEditor();
    }
	
	
	/// <summary>
	/// Runs as a coroutine. It first registers the Google Play handlers and finds the VK object,
	/// then waits, then restores settings from PlayerPrefs into the GUI. OnDestroy removes the same
	/// handlers.
	/// </summary>
	IEnumerator Start()
	{
        Everyplay.StopRecording();
		
		//Adding new events handler using common game service listener
        GooglePlayConnection.instance.addEventListener("player_connected", OnPlayerConnected);
        GooglePlayConnection.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;


        vk = (VK)FindObjectOfType(typeof(VK));
        
        // Four end-of-frame waits, so the settings restore below runs several frames after the
        // scene starts.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        // Missing keys get defaults: GooglePlay 0, Everyplay 0, Joy 1.
        if (!PlayerPrefs.HasKey("GooglePlay")) {
            PlayerPrefs.SetInt("GooglePlay", 0);
        }

        
		// A value of 1 is stored by Update once a connection was reached. Later launches then
		// reconnect on their own and hide the connect button.
		if(PlayerPrefs.GetInt("GooglePlay") == 1) {
            GooglePlayConnection.instance.connect();
            gui.googlePlayButton.SetActive(false);

		}
        
        loaded = true;
        
        if (!PlayerPrefs.HasKey("Everyplay")) {
            PlayerPrefs.SetInt("Everyplay", 0);
        }

		if (!PlayerPrefs.HasKey("Joy")) {
            PlayerPrefs.SetInt("Joy", 1);
        }

		// Joy 1 selects 'one joystick'. Joys writes 1 back whenever the label contains 'one'.
		if(PlayerPrefs.GetInt("Joy") == 1) {
            gui.joys.transform.parent.GetComponent<UIPopupList>().value = "one joystick";
        } else {
			gui.joys.transform.parent.GetComponent<UIPopupList>().value = "two joysticks";
		}
        
        if (PlayerPrefs.GetInt("Everyplay") == 0) {
            gui.everyplayToggle.value = false;      
        } else {
            gui.everyplayToggle.value = true;
        }
       

        
        // The saved quality name is restored only when a Q key exists.
        if (PlayerPrefs.HasKey("Q")) {
            gui.qualityPopup.value = PlayerPrefs.GetString("Q");
        }

        CloseQuests();

		// Scenario slot s4 reading "1" unlocks the editor button. Both of its first two UIButton
		// components are reset to Normal, so the button must carry at least two.
		if(PlayerPrefs.GetString("s4") == "1") {
			gui.editorButton.collider.enabled = true;
            UIButton[] buttons = gui.editorButton.GetComponents<UIButton>();
            buttons[0].SetState(UIButtonColor.State.Normal, false);
            buttons[1].SetState(UIButtonColor.State.Normal, false);
		}
	}

    /// <summary>
    /// Removes the same listeners Start added, so the connection singleton stops calling into this
    /// destroyed menu.
    /// </summary>
    void OnDestroy() {
        GooglePlayConnection.instance.removeEventListener("player_connected", OnPlayerConnected);
        GooglePlayConnection.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
    }

    /// <summary>
    /// Toggle callback. Stores the toggle state as 1 or 0 under Everyplay, which Start reads back
    /// into the toggle.
    /// </summary>
    public void EveryPlay() {
        if (UIToggle.current.value)
        {
            PlayerPrefs.SetInt("Everyplay", 1);
            
        }
        else {
            PlayerPrefs.SetInt("Everyplay", 0);
            
        }
  
    }
	
	/// <summary>
	/// Popup callback. Any label containing 'one' stores 1; everything else stores 0.
	/// </summary>
	public void Joys() {
        if (gui.joys.text.Contains("one"))
        {
			PlayerPrefs.SetInt("Joy", 1);
            
        }
        else {
			PlayerPrefs.SetInt("Joy", 0);
            
        }
        
       Debug.Log(PlayerPrefs.GetInt("Joy"));
  
    }

    /// <summary>
    /// Copies the toggle into gui.seasons only while the highscore window is open and the value
    /// differs.
    /// </summary>
    public void SeasonsBool() {
        if (gui.seasons != UIToggle.current.value && gui.highscoreObject.activeSelf)
        {
            gui.seasons = UIToggle.current.value;
        }
    }

    public void Builders() {
        string s = "YOUR_BUILDERS_LEADERBOARD_ID";
        SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(s);
    }



    public void Gamers() {
        string s = "YOUR_GAMERS_LEADERBOARD_ID";
        SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(s);
    }

	
	
	/// <summary>
	/// Shows the highscore window and hides every other panel and the quest widgets.
	/// </summary>
	public void OpenHighscore()
	{
		CloseQuests();
		gui.shopObject.SetActive(false);
		gui.highscoreObject.SetActive(true);
		gui.scenarioWindow.SetActive(false);
		gui.energy.SetActive(false);
		gui.tutorial[0].SetActive(false);
        gui.editorWindow.SetActive(false);
        gui.settingsWindow.SetActive(false);
        gui.levelsWindow.SetActive(false);
        gui.playerPageobject.SetActive(false);
	}
	/// <summary>
	/// Returns to the plain menu: quest widgets visible, every window and the first tutorial page
	/// hidden.
	/// </summary>
	public void CloseHighscore()
	{
        OpenQuests();
		CloseTutorial();
		gui.shopObject.SetActive(false);
		gui.scenarioWindow.SetActive(false);
		gui.editorWindow.SetActive(false);
		gui.settingsWindow.SetActive(false);
		gui.energy.SetActive(false);
		gui.highscoreObject.SetActive(false);
        gui.levelsWindow.SetActive(false);
        gui.playerPageobject.SetActive(false);
	}

    /// <summary>
    /// Quest widgets are shown when a window closes and hidden when one opens.
    /// </summary>
    private void OpenQuests() {
        gui.groupMember.gui.gameObject.SetActive(true);
        gui.inviteFriends.gui.gameObject.SetActive(true);
        gui.daily.gui.gameObject.SetActive(true);

    }

    private void CloseQuests() {
        gui.groupMember.gui.gameObject.SetActive(false);
        gui.inviteFriends.gui.gameObject.SetActive(false);
        gui.daily.gui.gameObject.SetActive(false);
    }
	/// <summary>
	/// Result handler for connection attempts. It only logs the outcome.
	/// </summary>
	private void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
        if (result.IsSuccess) {
            Debug.Log("Connected!");
        } else {
            Debug.Log("Cnnection failed with code: " + result.code);
        }
    }

    
    /// <summary>
    /// Each frame copies the cup and star counts from PlayerPrefs into the labels. It also enables
    /// or disables the online buttons to match the connection state.
    /// </summary>
    void Update()
    {
        gui.pointsLabel.text = PlayerPrefs.GetInt("Cups").ToString();
        gui.starsLabel.text = PlayerPrefs.GetInt("Stars").ToString();

        // The editor counts as connected. GooglePlay is stored as 1 here, which lets Start
        // reconnect on the next launch.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED || Application.isEditor)
        {
            if (PlayerPrefs.GetInt("GooglePlay") == 0)
            {
                PlayerPrefs.SetInt("GooglePlay", 1);
            }
            gui.googlePlayButton.SetActive(false);
            gui.userLevelsButton.collider.enabled = true;
            UIButton[] buttons = gui.userLevelsButton.GetComponents<UIButton>();
            buttons[0].SetState(UIButtonColor.State.Normal, false);
            buttons[1].SetState(UIButtonColor.State.Normal, false);


            gui.seasonsButton.collider.enabled = true;
            buttons = gui.seasonsButton.GetComponents<UIButton>();
            buttons[0].SetState(UIButtonColor.State.Normal, false);
            buttons[1].SetState(UIButtonColor.State.Normal, false);

            
        }
        else {
            // Disconnected: the user-levels and seasons buttons keep their Normal look but lose
            // their colliders, so clicks do nothing.
            gui.userLevelsButton.collider.enabled = false;
            UIButton[] buttons = gui.userLevelsButton.GetComponents<UIButton>();
            buttons[0].SetState(UIButtonColor.State.Normal, false);
            buttons[1].SetState(UIButtonColor.State.Normal, false);

            gui.seasonsButton.collider.enabled = false;
            buttons = gui.seasonsButton.GetComponents<UIButton>();
            buttons[0].SetState(UIButtonColor.State.Normal, false);
            buttons[1].SetState(UIButtonColor.State.Normal, false);
        }


        // Eases _Blend toward 0. At 60 fps, deltaTime 0.0167 × 3 ≈ 0.05, so each frame closes
        // about 5% of the remaining gap.
        skyboxMat.SetFloat("_Blend", Mathf.Lerp(skyboxMat.GetFloat("_Blend"), 0, Time.deltaTime * 3));
    }
		
	public void PlayUserLevel()
	{
        // The clicked button's parent name is parsed as a position in levels.
        int ind = int.Parse(UIButton.current.transform.parent.name);
        PlayUserLevels(levels[ind].levelIndex);
	}

	/// <summary>
	/// Asks VK for the current page every time the window toggles, then hides the other panels.
	/// RefreshLevelsWindow fills the grid.
	/// </summary>
	public void OpenLevels()
	{
        StartCoroutine(VK.LoadUserLevels(gui.page));

        CloseTutorial();
		CloseQuests();
		gui.shopObject.SetActive(false);
		gui.scenarioWindow.SetActive(false);
        gui.editorWindow.SetActive(false);
        gui.settingsWindow.SetActive(false);
        gui.energy.SetActive(false);
        gui.highscoreObject.SetActive(false);
        gui.levelsWindow.SetActive(!gui.levelsWindow.activeSelf);
        gui.playerPageobject.SetActive(false);

	}

    /// <summary>
    /// No upper bound is checked here. PreviousPage stops at page 0.
    /// </summary>
    public void NextPage()
    {
        gui.lastPage = gui.page;
        gui.page++;
        LoadPage(gui.page);
    }

    public void PreviousPage()
    {
        if (gui.page > 0)
        {
            gui.lastPage = gui.page;
            gui.page--;
            LoadPage(gui.page);
        }
    }
    
    public void PlayUserLevelFromUserTable() {
        // The button's own name is its position in levels, set in RefreshLevelsWindow.
        PlayUserLevels(levels[int.Parse(UIButton.current.name)].levelIndex);
    }


    /// <summary>
    /// Destroys the old grid entries, then rebuilds the grid from parallel arrays. The first 15
    /// elements of each array are read, so every array needs at least 15 items.
    /// </summary>
    public void RefreshLevelsWindow(int[] indexes, string[] names, int[] stars, int[] gold, int[] red)
    {
        for (int i = 0; i < levels.Count; i++)
        {
            if (levels[i].go)
            {
                NGUITools.Destroy(levels[i].go);
            }
        }
        levels.Clear();

        for (int i = 0; i < 15; i++)
        {
            // A positive index creates an entry and 0 marks an empty slot. Example: indexes {12,
            // 0, 7, …} yield two entries, and the Play button for level 7 is named "1" because it
            // is the second one added.
            if (indexes[i] > 0)
            {
                levels.Add(new UserLevel());
                levels[levels.Count - 1].go = NGUITools.AddChild(gui.userLevelsGrid.gameObject, gui.userLevelInGridPrefab);
                levels[levels.Count - 1].levelIndex = indexes[i];


                GameObject levelInGrid = levels[levels.Count - 1].go;

                // Gold entries turn yellow and enable every UIPlayTween in the entry.
                if (gold[i] == 1)
                {
                    levelInGrid.GetComponent<UIButton>().defaultColor = Color.yellow;
                    foreach (UIPlayTween pl in levelInGrid.GetComponentsInChildren(typeof(UIPlayTween)))
                    {
                        pl.enabled = true;
                    }
                }

                // Runs after the gold branch, so an entry flagged both gold and red ends up red,
                // with the red hint shown and the gold hint hidden.
                if (red[i] == 1)
                {
                    levelInGrid.GetComponent<UIButton>().defaultColor = Color.red;
                    foreach (UIPlayTween pl in levelInGrid.GetComponentsInChildren(typeof(UIPlayTween)))
                    {
                        pl.enabled = true;
                    }

                    levelInGrid.transform.FindChild("RedHelp").gameObject.SetActive(true);
                    levelInGrid.transform.FindChild("GoldHelp").gameObject.SetActive(false);
                }

                levelInGrid.transform.FindChild("Play").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "PlayUserLevelFromUserTable"));
                // Renaming must follow the handler hookup above, since FindChild("Play") no longer
                // matches once the name changes.
                levelInGrid.transform.FindChild("Play").name = (levels.Count - 1).ToString();
                levelInGrid.transform.FindChild("Stars").GetComponent<UILabel>().text = stars[i].ToString();
                levelInGrid.transform.FindChild("Level Name").GetComponent<UILabel>().text = names[i];
            }
        }
        // The scroll view returns to its start and the grid is repositioned for the new entries.
        gui.userLevelsGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        gui.userLevelsGrid.repositionNow = true;


        // Records the shown page. NextPage and PreviousPage also set lastPage before changing the
        // page.
        gui.lastPage = gui.page;

    }

    /// <summary>
    /// The label is one-based: page 0 shows "1".
    /// </summary>
    private void LoadPage(int index)
    {
        StartCoroutine(VK.LoadUserLevels(index));
        gui.currentPageLabel.text = (gui.page+1).ToString();
    }


	public void CLoseLevels()
	{
        gui.levelsWindow.SetActive(false);
        OpenQuests();
	}
	public void CloseTutorial()
	{
        // Only the first tutorial page is closed here. Pages 1–6 are handled by Tutorual.
        gui.tutorial[0].SetActive(false);
		OpenQuests();
	}

	/// <summary>
	/// Maps the popup text to a quality level: "Low" gives 0, "medium" gives 1, anything else gives
	/// 2. The text is saved as Q so Start can restore it.
	/// </summary>
	public void Quality()
	{
		if(loaded) {
            string quality = UIPopupList.current.value;
            PlayerPrefs.SetString("Q", quality);
            if (quality == "Low") {
                QualitySettings.SetQualityLevel(0);
            }
            else if (quality == "medium")
            {
                QualitySettings.SetQualityLevel(1);
            }
            else
            {
                QualitySettings.SetQualityLevel(2);
            }
		}
	}
	
	/// <summary>
	/// Hides the shop, scenario, editor, settings and energy panels and the quest widgets.
	/// </summary>
	public void CloseSettings()
	{
		gui.shopObject.SetActive(false);
		gui.scenarioWindow.SetActive(false);
        gui.editorWindow.SetActive(false);
        gui.settingsWindow.SetActive(false);
        gui.energy.SetActive(false);
        CloseQuests();
	}
    public void CreateUserIcons()
    {

    }

	/// <summary>
	/// Toggles the editor window. The slot list is rebuilt only when the window ends up visible.
	/// </summary>
	public void OpenEditor()
	{
        CloseQuests();
        gui.playerPageobject.SetActive(false);
        gui.playerPageobject.SetActive(false);
        gui.highscoreObject.SetActive(false);
		gui.editorWindow.SetActive(!gui.editorWindow.activeSelf);
		gui.shopObject.SetActive(false);
		gui.scenarioWindow.SetActive(false);
        gui.settingsWindow.SetActive(false);
        gui.energy.SetActive(false);
        gui.tutorial[0].SetActive(false);
        gui.levelsWindow.SetActive(false);

        if (gui.editorWindow.activeSelf)
        {
            RefreshEditor();

        }
	}

    /// <summary>
    /// Copies scenario flags s1..s8 into VK.scenario[0..7], then updates the eight scenario
    /// buttons. A completed scenario shows its check mark and stays clickable.
    /// </summary>
    public void Scenario() {
        CloseQuests();
        gui.playerPageobject.SetActive(false);
        gui.highscoreObject.SetActive(false);
		gui.scenarioWindow.SetActive(!gui.scenarioWindow.activeSelf);
		gui.shopObject.SetActive(false);
		gui.editorWindow.SetActive(false);
        gui.settingsWindow.SetActive(false);
        gui.energy.SetActive(false);
        gui.tutorial[0].SetActive(false);
        gui.levelsWindow.SetActive(false);

        VK.scenario = new string[8];
        for (int i = 1; i <= 8; i++)
        {
            VK.scenario[i - 1] = PlayerPrefs.GetString("s" + i);
        }

        for (int i = 0; i < 8; i++)
        {
            Debug.Log("s"+i+": "+PlayerPrefs.GetString("s" + i));
            if (VK.scenario[i] == "0")
            {
                gui.scenarioCompletes[i].SetActive(false);

                // An uncompleted button is clickable only if the one before it is completed.
                // Example: s1 "1", s2 "0", s3 "0" leave button 1 clickable and button 2 locked.
                // Button 0's collider is left as it is.
                if (i > 0 && VK.scenario[i - 1] == "0")
                {
                    gui.scenarioCompletes[i].transform.parent.collider.enabled = false;
                }
                else if (i>0)
                {
                    gui.scenarioCompletes[i].transform.parent.collider.enabled = true;
                }
            }
            else
            {
                gui.scenarioCompletes[i].SetActive(true);
                gui.scenarioCompletes[i].transform.parent.collider.enabled = true;
            }
        }
	}



	/// <summary>
	/// Shows only tutorial page index among pages 1–6 and leaves page 0 alone. An index outside 1–6
	/// hides all six.
	/// </summary>
	public void Tutorual(int index)
	{
		for(int i = 1; i < 7; i++) {
			if(i == index) {
                gui.tutorial[i].SetActive(true);
			} else {
                gui.tutorial[i].SetActive(false);
			}
		}
	}
	public void Tutorial1()
	{
		Tutorual(1);
	}
	public void Tutorial2()
	{
		Tutorual(2);
	}
	public void Tutorial3()
	{
		Tutorual(3);
	}
	public void Tutorial4()
	{
		Tutorual(4);
	}
	public void Tutorial5()
	{
		Tutorual(5);
	}
	public void Tutorial6()
	{
		Tutorual(6);
	}
	/// <summary>
	/// Hides the scenario and settings windows and brings the quest widgets back.
	/// </summary>
	public void CloseScenario()
	{
		gui.scenarioWindow.SetActive(false);
        gui.settingsWindow.SetActive(false);
        OpenQuests();
	}
	/// <summary>
	/// Toggles the settings window and hides the other panels and quests.
	/// </summary>
	public void Settings()
	{
        CloseQuests();
        gui.playerPageobject.SetActive(false);
		gui.shopObject.SetActive(false);
		gui.highscoreObject.SetActive(false);
		gui.scenarioWindow.SetActive(false);
		gui.energy.SetActive(false);
		gui.tutorial[0].SetActive(false);
        gui.editorWindow.SetActive(false);
        gui.settingsWindow.SetActive(!gui.settingsWindow.activeSelf);
        gui.levelsWindow.SetActive(false);
	}

    /// <summary>
    /// Destroys the grid children, then adds one entry per ownLevel slot, counting up from 0 until
    /// a key is missing. Each entry GameObject is named after its slot index, which the Edit,
    /// Release and Play handlers parse back from their button's parent.
    /// </summary>
    public void RefreshEditor() {
        List<Transform> list = gui.gridForLevelsInEditor.GetChildList();
        foreach (Transform child in list) {
            NGUITools.Destroy(child.gameObject);
        }
        gui.levelsInGrid.Clear();
        gui.gridForLevelsInEditor.Reposition();

        int index = 0;

        
        char[] dc1 = { '#' };
       
        while (PlayerPrefs.HasKey("ownLevel" + index)) {
            string[] decoded = PlayerPrefs.GetString("ownLevel" + index).Split(dc1);
            // Every stored record needs at least one '#', since field 1 is read here.
            Debug.Log(decoded.Length+" "+decoded[1]);
            GameObject go = NGUITools.AddChild(gui.gridForLevelsInEditor.gameObject, gui.myLevelInGridPrefab);
            go.transform.FindChild("Name").GetComponent<UILabel>().text = decoded[0];

            gui.levelsInGrid.Add(new EditorMenuLevel(go));
            gui.levelsInGrid[gui.levelsInGrid.Count - 1].edit = go.transform.FindChild("Edit").GetComponent<UIButton>();
            gui.levelsInGrid[gui.levelsInGrid.Count - 1].edit.onClick.Add(new EventDelegate(this, "EditMyLevel"));
            
            gui.levelsInGrid[gui.levelsInGrid.Count - 1].release = go.transform.FindChild("Release").GetComponent<UIButton>();
            gui.levelsInGrid[gui.levelsInGrid.Count - 1].release.onClick.Add(new EventDelegate(this, "ReleaseMyLevel"));

            gui.levelsInGrid[gui.levelsInGrid.Count - 1].play = go.transform.FindChild("Play").GetComponent<UIButton>();
            gui.levelsInGrid[gui.levelsInGrid.Count - 1].play.onClick.Add(new EventDelegate(this, "PlayMyLevel"));

            gui.levelsInGrid[gui.levelsInGrid.Count - 1].networkIcon = go.transform.FindChild("Play").FindChild("Network").gameObject;
            go.name = index.ToString();
            // A record with fewer than four fields is unfinished: it shows Edit and Release but no
            // Play and no network icon.
            if (decoded.Length < 4)
            {
                gui.levelsInGrid[gui.levelsInGrid.Count - 1].play.gameObject.SetActive(false);
                gui.levelsInGrid[gui.levelsInGrid.Count - 1].networkIcon.SetActive(false);
            }
            else {
                // A complete record shows only Play. Its network icon is hidden while the flag is
                // "0", meaning it has not been uploaded yet.
                gui.levelsInGrid[gui.levelsInGrid.Count - 1].edit.gameObject.SetActive(false);
                gui.levelsInGrid[gui.levelsInGrid.Count - 1].release.gameObject.SetActive(false);

                if (decoded[1] == "0") {
                    gui.levelsInGrid[gui.levelsInGrid.Count - 1].networkIcon.SetActive(false);
                }
            }
            index++;
        }
        
        gui.gridForLevelsInEditor.Reposition();
    }

    /// <summary>
    /// The slot index comes from the entry name set in RefreshEditor.
    /// </summary>
    public void EditMyLevel() {
        EditLevel(int.Parse(UIButton.current.transform.parent.name));
    }

    public void ReleaseMyLevel() {
        ReleaseLevel(int.Parse(UIButton.current.transform.parent.name));
    }

    public void PlayMyLevel() {
        PlayLevel(int.Parse(UIButton.current.transform.parent.name));
    }
    

	/// <summary>
	/// Picks the first slot number with no ownLevel key, e.g. 2 when slots 0 and 1 exist. It then
	/// opens scene 2 in editor mode with an empty level string, passing that slot through
	/// loadedLevelData.
	/// </summary>
	public void CreateLevel()
	{

        VK.loadedLevelData = new LoadedLevelData();

        
        int index = 0;
        while (PlayerPrefs.HasKey("ownLevel" + index)) {
            index++;
        }
        
        VK.loadedLevelData.slotIndex = index;

        VK.loadedLevelData.editorMode = true;
        VK.loadedLevelData.levelString = "";
        VK.loadedLevelData.levelIndex = 0;
        VK.loadedLevelData.releaseMode = false;
        VK.loadedLevelData.gold = false;
        Application.LoadLevel(2);
	}

    /// <summary>
    /// Opens only unreleased slots (flag "0") in editor mode with their stored name and data.
    /// Released slots are ignored.
    /// </summary>
    private void EditLevel(int index) {


        if (PlayerPrefs.HasKey("ownLevel" + index)) {
            
            char[] dc1 = { '#' };
            string[] decoded = PlayerPrefs.GetString("ownLevel" + index).Split(dc1);
            
            if (decoded[1] == "0")
            {
                VK.loadedLevelData = new LoadedLevelData();
                VK.loadedLevelData.releaseMode = false;
                VK.loadedLevelData.slotIndex = index;
                VK.loadedLevelData.editorMode = true;
                VK.loadedLevelData.levelString = decoded[2];
                VK.loadedLevelData.levelname = decoded[0];
                VK.loadedLevelData.gold = false;
                Application.LoadLevel(2);
            }
        }
    }

    /// <summary>
    /// Finds the player-page entry whose grid object is the clicked button's parent and plays its
    /// level. The player page is closed whether or not an entry matched.
    /// </summary>
    public void PlayLevelFromPlayerPage() {
        GameObject clickedEntry = UIButton.current.transform.parent.gameObject;
        
        foreach (PlayerLevelInGrid s in VK.playerPage.levels) {
            if (s.inGridObject == clickedEntry) {
                PlayUserLevels(s.levelIndex);
            }
        }
        gui.playerPageobject.SetActive(false);
    }

    /// <summary>
    /// Plays only released slots (flag "1") outside editor mode. Field 3, the record, must parse as
    /// an int.
    /// </summary>
    private void PlayLevel(int index) {
        Debug.Log(index);

        if (PlayerPrefs.HasKey("ownLevel" + index)) {
            Debug.Log(index);
            char[] dc1 = { '#' };
            string[] decoded = PlayerPrefs.GetString("ownLevel" + index).Split(dc1);

            if (decoded[1] == "1") {
                Debug.Log(index);
                VK.loadedLevelData = new LoadedLevelData();
                VK.loadedLevelData.releaseMode = false;

                VK.loadedLevelData.slotIndex = index;
                VK.loadedLevelData.editorMode = false;
                VK.loadedLevelData.levelString = decoded[2];
                VK.loadedLevelData.levelname = decoded[0];
                VK.loadedLevelData.record = int.Parse(decoded[3]);
                VK.loadedLevelData.voted = false;
                VK.loadedLevelData.voteLoaded = false;
                Application.LoadLevel(2);
            }
        }
    }
    /// <summary>
    /// Opens any existing slot in release mode with its name and data. No flag is checked here.
    /// </summary>
    private void ReleaseLevel(int index)
    {


        if (PlayerPrefs.HasKey("ownLevel" + index))
        {


            VK.loadedLevelData = new LoadedLevelData();

            VK.loadedLevelData.slotIndex = index;
            VK.loadedLevelData.editorMode = false;
            VK.loadedLevelData.releaseMode = true;

            char[] dc1 = { '#' };
            string[] decoded = PlayerPrefs.GetString("ownLevel" + index).Split(dc1);
            VK.loadedLevelData.levelString = decoded[2];
            VK.loadedLevelData.levelname = decoded[0];

            VK.loadedLevelData.voted = false;
            VK.loadedLevelData.voteLoaded = false;
            Application.LoadLevel(2);
            


        }
    }
    public void CloseEditor()
    {
        gui.editorWindow.SetActive(false);
        OpenQuests();
    }

	/// <summary>
	/// The clicked button's name is the level index. The main panel fades out while VK loads the
	/// level.
	/// </summary>
	public void LoadScenario() {
		int index = int.Parse(UIButton.current.name);
        gui.scenarioWindow.SetActive(false);
		gui.mainPanelAlpha.PlayReverse();
		StartCoroutine(VK.LoadLevel(index));
	}
	
	/// <summary>
	/// Index 0 or below is ignored. Otherwise it closes the levels list, fades the main panel and
	/// loads the level through VK.
	/// </summary>
	public void PlayUserLevels(int index) {
        if (index > 0)
        {
            CLoseLevels();
            gui.mainPanelAlpha.PlayReverse();
            StartCoroutine(VK.LoadLevel(index));
        }
	}

	
	public void ShowGameWindows(bool ban)
	{
		// Labels take VK's points and stars here, but Update overwrites them from PlayerPrefs on
		// the next frame.
		gui.pointsLabel.text = VK.points.ToString();
		gui.starsLabel.text = VK.stars.ToString();
		request = false;

	}
}
