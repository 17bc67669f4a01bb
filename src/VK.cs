/*
 * Most static coroutines post a form to a page under server, wait for the reply, and only on an
 * error-free reply update the static account or level state or the menu. EndLevel sends its form
 * without checking the reply, and ReleaseLevel only saves a pref. Form adds viewer_id, plus the
 * current level's index when asked. Awake keeps the object across scenes, draws the player id once
 * and seeds the scenario prefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's account and the link to the levels server; kept across scenes, it also holds the
/// music source.
/// </summary>
public class VK : MonoBehaviour
{
	public static string server = "https://levels.example/Balance%20Game/PHP/";
	public static int vk_id;
	public static LoadedLevelData loadedLevelData = new LoadedLevelData();
	public static string[] scenario = new string[8];
	public static PlayerPage playerPage = new PlayerPage();
	public static int points;
	public static int stars;
	/// <summary>
	/// The list is built afresh on every read from the comma list in the Levels pref; empty entries
	/// are skipped, so "" gives an empty list and "3,,5" gives 3 and 5, while any other non-number
	/// throws.
	/// </summary>
	public List<int> playedLevels
	{
		get
		{
			List<int> list = new List<int>();
			foreach(string index in PlayerPrefs.GetString("Levels").Split(','))
			{
				if(index != "")
				{
					list.Add(int.Parse(index));
				}
			}
			return list;
		}
	}
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if(!PlayerPrefs.HasKey("id"))
		{
			// The id is drawn once, from 1 up to int.MaxValue - 1 because the upper bound is
			// exclusive, and is then reused from prefs on later runs.
			PlayerPrefs.SetInt("id", Random.Range(1, int.MaxValue));
		}
		vk_id = PlayerPrefs.GetInt("id");
		// Each scenario level starts as "0", not done; EndLevel writes "1" for the one just
		// played.
		for(int i = 1; i <= 8; i++)
		{
			if(!PlayerPrefs.HasKey("s" + i))
			{
				PlayerPrefs.SetString("s" + i, "0");
			}
		}
	}
	public static string SHA256(string text)
	{
		// Gives lowercase hex of SHA-256 over the UTF-8 bytes, the same form LevelServer.Hash
		// produces.
		return System.Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}
	static WWWForm Form(bool withLevel)
	{
		WWWForm form = new WWWForm();
		form.AddField("viewer_id", vk_id);
		if(withLevel)
		{
			form.AddField("level", loadedLevelData.levelIndex);
		}
		return form;
	}
	static MainMenu Menu()
	{
		return (MainMenu)FindObjectOfType(typeof(MainMenu));
	}
	public static IEnumerator GetData()
	{
		WWW www = new WWW(server + "GetData.php", Form(false));
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			// The reply is stars#flag: "12#1" sets and saves 12 stars and calls
			// ShowGameWindows(true); points come from the Cups pref, not from the reply.
			string[] data = www.text.Split('#');
			stars = int.Parse(data[0]);
			PlayerPrefs.SetInt("Stars", stars);
			points = PlayerPrefs.GetInt("Cups");
			Menu().ShowGameWindows(data[1] == "1");
		}
	}
	public static IEnumerator LoadUserLevels(int page)
	{
		WWWForm form = new WWWForm();
		form.AddField("page", page);
		WWW www = new WWW(server + "LoadUserLevels.php", form);
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			// Reads up to 15 rows of index#name#stars#gold#red; a row with another field count, or
			// a missing line, leaves its slot at zero with a null name.
			int[] indexes = new int[15], levelStars = new int[15], gold = new int[15], red = new int[15];
			string[] names = new string[15];
			string[] lines = www.text.Split('\n');
			for(int i = 0; i < 15 && i < lines.Length; i++)
			{
				string[] row = lines[i].Split('#');
				if(row.Length == 5)
				{
					indexes[i] = int.Parse(row[0]);
					names[i] = row[1];
					levelStars[i] = int.Parse(row[2]);
					gold[i] = int.Parse(row[3]);
					red[i] = int.Parse(row[4]);
				}
			}
			Menu().RefreshLevelsWindow(indexes, names, levelStars, gold, red);
		}
	}
	public static IEnumerator LoadLevel(int index)
	{
		WWWForm form = new WWWForm();
		form.AddField("level", index);
		WWW www = new WWW(server + "LoadLevel.php", form);
		yield return www;
		// The reply is name#level#record#owner#gold, and the level string, joined by ';' and ',',
		// stays one field. A new LoadedLevelData replaces the old one, so the mode, slot and vote
		// fields fall back to their defaults before scene 2 loads.
		string[] data = www.text.Split('#');
		if(string.IsNullOrEmpty(www.error) && data.Length == 5)
		{
			loadedLevelData = new LoadedLevelData();
			loadedLevelData.levelIndex = index;
			loadedLevelData.levelname = data[0];
			loadedLevelData.levelString = data[1];
			loadedLevelData.record = int.Parse(data[2]);
			loadedLevelData.owner = int.Parse(data[3]);
			loadedLevelData.gold = data[4] == "1";
			Application.LoadLevel(2);
		}
	}
	public static IEnumerator CheckVote()
	{
		WWW www = new WWW(server + "CheckVote.php", Form(true));
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			loadedLevelData.voted = www.text == "1";
			loadedLevelData.voteLoaded = true;
		}
	}
	/// <summary>
	/// The stars parameter hides the static stars counter, which this vote leaves unchanged.
	/// </summary>
	public static IEnumerator Vote(int stars)
	{
		WWWForm form = Form(true);
		form.AddField("stars", stars);
		WWW www = new WWW(server + "Vote.php", form);
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			loadedLevelData.voted = true;
		}
	}
	public static IEnumerator EndLevel(int score)
	{
		// Levels 1 to 8 on the server are the scenario levels.
		if(loadedLevelData.levelIndex >= 1 && loadedLevelData.levelIndex <= 8)
		{
			// The scenario level is marked done locally before the score is sent, so a failed
			// request keeps the mark.
			PlayerPrefs.SetString("s" + loadedLevelData.levelIndex, "1");
		}
		WWWForm form = Form(true);
		form.AddField("score", score);
		// The hash covers the id and score run together: id 42 with score 300 hashes "42300",
		// which LevelServer recomputes from the same two fields; the reply is not read.
		form.AddField("hashSecret", SHA256(vk_id + "" + score));
		yield return new WWW(server + "EndLevel.php", form);
	}
	public static IEnumerator ReleaseLevel(int record)
	{
		// Saved as released but not yet sent; MainMenu.SendMyLevels sends it at the next sign-in.
		PlayerPrefs.SetString("ownLevel" + loadedLevelData.slotIndex, loadedLevelData.levelname + "#0#" + loadedLevelData.levelString + "#" + record);
		Application.LoadLevel(1);
		yield break;
	}
	public void OnLeaderBoardsLoaded()
	{
		SA_Singleton<GooglePlayManager>.instance.SubmitScoreById("YOUR_GAMERS_LEADERBOARD_ID", PlayerPrefs.GetInt("Cups"));
	}
}
