using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the host as the player does: typed commands, each through the game's own handlers.
public class Driving
{
	protected const string Straight = "0,0,0,0,90;1,0,0,4,0;2,0,0,8,0";
	protected static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));
	protected static MenuGUI Menu => Find<MenuGUI>();
	protected static GameGUI Gui => Find<GameGUI>();
	protected static BallController Ball => Find<BallController>();
	protected static Vector3 BallAt => Ball.myBall.transform.position;

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(command);
	}

	protected static bool Shown(string path)
	{
		string[] names = path.Split('/');
		Transform t = GameObject.Find(names[0])?.transform;
		foreach (string name in names.Skip(1))
			t = t?.FindChild(name);
		return t && t.gameObject.activeInHierarchy;
	}

	protected static string Post(string page, params string[] fields)
	{
		WWWForm form = new WWWForm();
		for (int i = 0; i < fields.Length; i += 2)
			form.AddField(fields[i], fields[i + 1]);
		return new WWW(VK.server + page, form).text;
	}

	// An own level from the editor list: Play (sent, record 0), Edit or Release (unreleased).
	protected static void OwnLevel(string level, string button = "Play", params string[] prefs)
	{
		Program.Boot(prefs.Append("s4=1").Append("ownLevel0=T#" + (button == "Play" ? "1#" + level + "#0" : "0#" + level)).ToArray());
		Do("click OpenEditor", "click 0/" + button, "wait 0.1");
	}

	// Scenario level 1, the Straight level on the server, in play mode.
	protected static void Scenario(params string[] prefs)
	{
		Program.Boot(prefs);
		Do("click Scenario", "click 1", "wait 0.1");
	}

	protected static void RideToFinish() => Do("wait 3.1", "joy 0 1", "wait 1.8");
}
