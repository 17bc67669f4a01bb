// Stand-in for the game's levels server (its PHP pages): an HttpListener on a free loopback port that
// keeps the levels in memory. Levels 1 to 8 are the scenario levels, made at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class LevelServer
{
	class Level
	{
		public int id, record, owner, stars;
		public string name, data;
		public HashSet<int> voters = new HashSet<int>();
	}

	public readonly string url;
	List<Level> levels = new List<Level>();

	public LevelServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		for (int i = 1; i <= 8; i++)
		{
			string data = "0,0,0,0,90";
			for (int z = 4; z <= 4 * i; z += 4)
				data += ";1,0,0," + z + ",0";
			Add("Level " + i, data + ";2,0,0," + (4 * i + 4) + ",0", 0, 0);
		}
		new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
	}

	Level Add(string name, string data, int record, int owner)
	{
		Level level = new Level { id = levels.Count + 1, name = name, data = data, record = record, owner = owner };
		levels.Add(level);
		return level;
	}

	static string Hash(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

	void Serve(HttpListenerContext context)
	{
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
			.ToDictionary(p => p[0], p => WebUtility.UrlDecode(p[1]));
		string answer;
		try
		{
			answer = Answer(context.Request.Url.Segments.Last(), form);
		}
		catch (Exception e)
		{
			context.Response.StatusCode = 500;
			answer = e.Message;
		}
		if (answer == null)
			context.Response.StatusCode = 404;
		byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
		context.Response.OutputStream.Write(bytes);
		context.Response.Close();
	}

	string Answer(string page, Dictionary<string, string> form)
	{
		int viewer = form.ContainsKey("viewer_id") ? int.Parse(form["viewer_id"]) : 0;
		Level level = form.ContainsKey("level") ? levels.Find(l => l.id + "" == form["level"]) : null;
		switch (page)
		{
			case "MobileReleaseLevel.php":
				if (form["hashSecret"] != Hash(form["viewer_id"] + form["record"]))
					return "error";
				level = Add(form["name"], form["data"], int.Parse(form["record"]), viewer);
				return level.id + "$" + Hash(level.id + "");
			case "LoadUserLevels.php":
				return string.Join("\n", levels.AsEnumerable().Reverse().Skip(15 * int.Parse(form["page"])).Take(15)
					.Select(l => l.id + "#" + l.name + "#" + l.stars + "#0#0"));
			case "LoadLevel.php":
				return level == null ? "" : level.name + "#" + level.data + "#" + level.record + "#" + level.owner + "#0";
			case "CheckVote.php":
				return level.voters.Contains(viewer) ? "1" : "0";
			case "Vote.php":
				if (level.voters.Add(viewer))
					level.stars += int.Parse(form["stars"]);
				return "1";
			case "EndLevel.php":
				int score = int.Parse(form["score"]);
				if (form["hashSecret"] == Hash(form["viewer_id"] + form["score"]) && score > level.record)
					level.record = score;
				return level.record + "";
			case "GetData.php":
				return levels.Where(l => l.owner == viewer).Sum(l => l.stars) + "#0";
		}
		return null;
	}
}
