// Stand-in for the game's hi-score and account server (it can't be had). It answers what
// rmIxlaTecComm and rmCommManager send, and keeps everything in memory:
//   dotnet run --project stubs/RankServer -- PORT [KEY]
// listens on http://127.0.0.1:PORT/ and logs each request. KEY is the rank data's key (the
// game's literal by default). The game reads the server's URL from UBERCOM_SERVER_URL.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

class RankServer
{
	// A player's best record in one table (game type and difficulty).
	class Record
	{
		public string m_id, m_gametype;
		public int m_diff, m_hits, m_acc, m_score;
	}

	const int TOP_ROWS = 20;

	static string m_key;
	static Dictionary<string, List<Record>> m_tables = new Dictionary<string, List<Record>>();
	static Dictionary<string, string> m_saves = new Dictionary<string, string>();		// member -> Mime64 save game

	static void Main(string[] args)
	{
		m_key = args.Length > 1 ? args[1] : "RANK_ENCRYPTION_KEY_PLACEHOLDER";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
		listener.Start();
		Console.WriteLine("RankServer listening on http://127.0.0.1:" + args[0] + "/");
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			HttpListenerRequest req = ctx.Request;
			HttpListenerResponse resp = ctx.Response;
			Console.WriteLine(req.HttpMethod + " " + req.RawUrl);
			string reply;
			resp.ContentType = "text/xml";
			try
			{
				reply = Handle(req, resp);
			}
			catch (Exception e)
			{
				resp.StatusCode = 400;
				resp.ContentType = "text/plain";
				reply = e.Message;
			}
			Console.WriteLine("  -> " + resp.StatusCode + " " + reply);
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			resp.OutputStream.Write(bytes, 0, bytes.Length);
			resp.Close();
		}
	}

	static string Handle(HttpListenerRequest req, HttpListenerResponse resp)
	{
		NameValueCollection query = HttpUtility.ParseQueryString(req.Url.Query);
		string name = BasicName(req);
		switch (req.Url.AbsolutePath)
		{
			case "/hiscore_new":
				if (query["action"] != "rank")
					throw new Exception("unknown action");
				resp.ContentType = "application/json";
				return Rank(Decrypt(query["data"]));

			case "/login":
				if (name == null)
					return Xml("401", "<authenticated>false</authenticated><error><message>No user name</message></error>");
				string session = Guid.NewGuid().ToString("N");
				resp.AppendHeader("Set-Cookie", "session=" + session + "; Path=/");
				return Xml("200", "<authenticated>true</authenticated><sessionid>" + session + "</sessionid><message>Logged on</message>");

			case "/logout.xml":
				return Xml("200", "<message>Logged out</message>");

			case "/time":
				return Xml("200", "<success><time>" + DateTime.UtcNow.ToString("s") + "</time></success>");

			case "/savegame":
				if (req.HttpMethod == "POST")
				{
					NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd());
					m_saves[form["memberid"]] = form["data"];
					return Xml("200", "<message>Saved</message>");
				}
				resp.ContentType = "text/plain";
				return m_saves.GetValueOrDefault(query["memberid"] ?? "") ?? "";

			case "/checksavegame":
				if (name != null && m_saves.ContainsKey(name))
					return Xml("200", "<message>Save game found</message>");
				return Xml("404", "<error><message>No save game</message></error>");

			case "/contacts":
				if (name == null)
					throw new Exception("no authorisation");
				resp.ContentType = "application/json";
				JsonArray all = new JsonArray();
				foreach (List<Record> table in m_tables.Values)
					Rows(all, table, null, int.MaxValue);
				return RankList(all);
		}
		resp.StatusCode = 404;
		return Xml("404", "<error><message>Not found</message></error>");
	}

	static string Xml(string code, string inner)
	{
		return "<response><code>" + code + "</code>" + inner + "</response>";
	}

	// The user name from a Basic authorisation header, or null.
	static string BasicName(HttpListenerRequest req)
	{
		string header = req.Headers["Authorization"];
		if (header == null || !header.StartsWith("Basic "))
			return null;
		string name = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':')[0];
		return name.Length > 0 ? name : null;
	}

	// The data field is Base64 of a 16-byte IV and the AES-CBC ciphertext; the key is SHA-256 of the key text.
	static string Decrypt(string data)
	{
		byte[] raw = Convert.FromBase64String(data);
		using Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(m_key));
		string json = Encoding.UTF8.GetString(aes.DecryptCbc(raw.AsSpan(16), raw.AsSpan(0, 16)));
		Console.WriteLine("  data " + json);
		return json;
	}

	// Keeps the caller's best record for the game type and difficulty (reset=1 drops it) and
	// answers with its rank, or with the table's top rows.
	static string Rank(string json)
	{
		JsonNode dto = JsonNode.Parse(json);
		string id = (string)dto["id"];
		string gametype = (string)dto["gametype"];
		int diff = (int)dto["diff"];
		string tableKey = gametype + "/" + diff;
		if (!m_tables.TryGetValue(tableKey, out List<Record> table))
			m_tables[tableKey] = table = new List<Record>();

		Record mine = table.Find(r => r.m_id == id);
		if ((int)dto["reset"] == 1)
		{
			table.Remove(mine);
			mine = null;
		}
		else if ((int)dto["score"] > (mine?.m_score ?? 0))
		{
			if (mine == null)
				table.Add(mine = new Record { m_id = id, m_gametype = gametype, m_diff = diff });
			mine.m_hits = (int)dto["hits"];
			mine.m_acc = (int)dto["acc"];
			mine.m_score = (int)dto["score"];
		}

		if ((int)dto["rankonly"] == 1)
		{
			int rank = table.OrderByDescending(r => r.m_score).ToList().IndexOf(mine) + 1;
			return new JsonObject { ["success"] = "true", ["message"] = "Rank", ["data"] = rank }.ToJsonString();
		}
		return RankList(Rows(new JsonArray(), table, id, TOP_ROWS));
	}

	// Adds the table's rows best first, ranked from 1; the row of player id is marked me="true".
	static JsonArray Rows(JsonArray rows, List<Record> table, string id, int count)
	{
		int rank = 0;
		foreach (Record r in table.OrderByDescending(r => r.m_score).Take(count))
		{
			JsonObject row = new JsonObject { ["rank"] = ++rank, ["gametype"] = r.m_gametype, ["hit"] = r.m_hits, ["acc"] = r.m_acc, ["diff"] = r.m_diff, ["score"] = r.m_score };
			if (r.m_id == id)
				row["me"] = "true";
			rows.Add(row);
		}
		return rows;
	}

	static string RankList(JsonArray rows)
	{
		return new JsonObject { ["success"] = "true", ["message"] = "RankList", ["data"] = new JsonObject { ["list"] = rows } }.ToJsonString();
	}
}
