// Stand-in for the game's server (the RichMan account server and its asset-bundle host), which is not rebuilt: written
// from what Globals asks and reads, not from the maker's server. Plain HTTP on this machine's loopback at the address
// given (the game reads it from $RICHMAN_SERVER, e.g. http://127.0.0.1:8642/). Every call is a form POST to
// <address><REQUEST_API name> carrying the player's "sid", answered by a JSON object; an unknown sid is refused (403).
// GET <address>assetbundles/<name>.unity3d serves a bundle. Accounts, records and saved games live in memory while the
// server runs. Accounts are keyed by login tool and id ("DD" and the device id, "FB" and a Facebook id); each login
// issues a new sid (the older one then reads as stale to checkSID).
//
// Seed data, the same for every account:
//   bundles  basicmap, ui, uimenu, map_basic, map_normal, suit_normal and suit_<suit>, ui_<suit> for xms_, ny_, pirate_,
//            swim_: blank placeholders (the text "placeholder <name>"),
//            each one's version the CRC-32 of its bytes in hex
//   gifts    G3 "Dice tool" one odd dice tool (TL-DO), G1 "Welcome gift" 10 ingots, G2 "Coin gift" 100 coins, in that order:
//            each account may claim each once
//   notices  one board notice, "Server news", a page of this server; one activity, A1 "Daily login gift" (no page)
//   daily    a 7-day board day0..day6 = Rx100, C-0, TL-DO, Rx200, C-1, TL-DE, M-0 (R coins, C card, TL dice tool, M map
//            ticket, xN a count); the first claim of a day gives the next day's item, a missed day starts the board again
//   event    EVENT-1, Type "collect": an NPC-807 pick adds 10 goods; GIFT-7/8/9 need 10/30/50 goods and give 5/10/20
//            ingots, the smallest unclaimed one that the goods reach going first; NPC 807 comes on days 1, 8, 15 and 22
//            of every map, one at a time
//   shop     consumer cards C-0..C-47 at 10 ingots (the same on sale); one suit, SC-B-0 (John Joe's Christmas suit) at 30
//            ingots (the same on sale)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable {
	static readonly string[] Bundles = { "basicmap", "ui", "uimenu", "map_basic", "map_normal", "suit_normal",
		"suit_xms_", "ui_xms_", "suit_ny_", "ui_ny_", "suit_pirate_", "ui_pirate_", "suit_swim_", "ui_swim_" };
	static readonly string[] Daily = { "Rx100", "C-0", "TL-DO", "Rx200", "C-1", "TL-DE", "M-0" };
	static readonly int[] GoodsNeeded = { 10, 30, 50 }, GoodsIngots = { 5, 10, 20 };	// GIFT-7, 8, 9

	class Account {
		public string key, sid;
		public Hashtable record, game = new Hashtable(), secret = new Hashtable();
		public long lastUpload;
		public HashSet<string> gifts = new HashSet<string>(), redeemed = new HashSet<string>();
		public int day = -1, goods;
		public DateTime dailyDate;
	}

	HttpListener listener;
	readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	readonly Dictionary<string, Account> sids = new Dictionary<string, Account>();
	int issued;
	public readonly string Url;

	// Serves at url (http://127.0.0.1:PORT/) until stopped; Start again serves the same accounts.
	public GameServer(string url) {
		Url = url.EndsWith("/") ? url : url + "/";
		Start();
	}

	// A loopback address with a port free now.
	public static string FreeUrl() {
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	public void Start() {
		if (listener != null && listener.IsListening) return;
		HttpListener l = listener = new HttpListener();
		l.Prefixes.Add(Url);
		l.Start();
		Task.Run(() => Serve(l));
	}

	public void Stop() {
		listener.Close();
	}

	public void Dispose() {
		Stop();
	}

	async Task Serve(HttpListener l) {
		while (l.IsListening) {
			HttpListenerContext c;
			try { c = await l.GetContextAsync(); } catch (Exception) { return; }
			byte[] body;
			int status = 200;
			string path = c.Request.Url.AbsolutePath.Substring(new Uri(Url).AbsolutePath.Length);
			if (path.StartsWith("assetbundles/")) {
				string name = path.Substring("assetbundles/".Length).Replace(".unity3d", "");
				body = Array.IndexOf(Bundles, name) >= 0 ? Placeholder(name) : null;
			} else {
				Hashtable answer = Answer(path, Form(c.Request));
				body = answer == null ? null : Encoding.UTF8.GetBytes(MiniJSON.jsonEncode(answer));
				if (answer == null) status = 403;
			}
			if (body == null) {
				body = new byte[0];
				if (status == 200) status = 404;
			}
			c.Response.StatusCode = status;
			c.Response.ContentLength64 = body.Length;
			try { c.Response.OutputStream.Write(body, 0, body.Length); c.Response.Close(); } catch (Exception) { }
		}
	}

	static Dictionary<string, string> Form(HttpListenerRequest r) {
		Dictionary<string, string> f = new Dictionary<string, string>();
		string text = new System.IO.StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd();
		foreach (string pair in text.Split('&')) {
			int eq = pair.IndexOf('=');
			if (eq > 0) f[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return f;
	}

	static byte[] Placeholder(string bundle) {
		return Encoding.UTF8.GetBytes("placeholder " + bundle);
	}

	static long Now() {
		return (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
	}

	static Hashtable Table(params object[] keyValues) {
		Hashtable t = new Hashtable();
		for (int i = 0; i + 1 < keyValues.Length; i += 2) t[keyValues[i]] = keyValues[i + 1];
		return t;
	}

	string Issue(Account a) {
		a.sid = "S" + (++issued);
		sids[a.sid] = a;
		return a.sid;
	}

	// The answer to a call, or null to refuse it.
	Hashtable Answer(string api, Dictionary<string, string> f) {
		string sid, value;
		f.TryGetValue("sid", out sid);
		Account a;
		sids.TryGetValue(sid ?? "", out a);
		switch (api) {
		case "getVersion": {
			Hashtable t = new Hashtable();
			foreach (string b in Bundles) t[b] = UnityEngine.Crc32.Of(Placeholder(b)).ToString("x8");
			return t;
		}
		case "checkLogin": {
			string key = f["tool"] + ":" + f["id"], status;
			Account acc;
			if (!accounts.TryGetValue(key, out acc)) {
				acc = accounts[key] = new Account { key = key };
				status = "CreateNew_Normal";
			} else {
				status = acc.sid == sid ? "Login_Normal" : string.IsNullOrEmpty(sid) ? "Login_NoClientSID" : "Login_DifferentSID";
			}
			if (status != "Login_Normal") Issue(acc);
			return Table("SID", acc.sid, "Status", status, "Record", acc.record, "LastUpload", acc.lastUpload);
		}
		case "checkSID":	// Newest: this sid is the account's latest; Modify: the account logged in since; Pass: unknown
			return Table("Status", a == null ? "Pass" : a.sid == sid ? "Newest" : "Modify");
		}
		if (a == null) return null;
		switch (api) {
		case "getSID": {	// a new account in place of the old one, for the same login
			Account acc = accounts[a.key] = new Account { key = a.key };
			a.sid = null;
			return Table("SID", Issue(acc));
		}
		case "uploadRecord": {
			object data = MiniJSON.jsonDecode(f["data"]);
			if (!f.TryGetValue("type", out value) || value == "all") a.record = (Hashtable)data;
			else (a.record = a.record ?? new Hashtable())[value] = data;
			a.record["time"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
			return new Hashtable();
		}
		case "downloadRecord":
			return a.record ?? new Hashtable();
		case "uploadGame":
			a.game = (Hashtable)MiniJSON.jsonDecode(f["data"]);
			a.lastUpload = Now();
			return Table("LastUpload", a.lastUpload);
		case "downloadGame":
			return a.game;
		case "getGiftList":
			return Table("List", new ArrayList {
				Table("GiftID", "G3", "Name", "Dice tool", "Msg", "1 odd dice tool", "Get", a.gifts.Contains("G3") ? "YES" : "NO"),
				Table("GiftID", "G1", "Name", "Welcome gift", "Msg", "10 ingots", "Get", a.gifts.Contains("G1") ? "YES" : "NO"),
				Table("GiftID", "G2", "Name", "Coin gift", "Msg", "100 coins", "Get", a.gifts.Contains("G2") ? "YES" : "NO") });
		case "getGift": {
			string id = f["GiftID"];
			if (id != "G1" && id != "G2" && id != "G3") return null;
			if (!a.gifts.Add(id)) return Table("Get", "YES");	// taken before: nothing more
			return id == "G1" ? Table("token", 10) : id == "G2" ? Table("coin", 100) : Table("Items", "TL-DO");
		}
		case "getBoardNotice":
			return Table("List", new ArrayList { Table("Name", "Server news", "Site", Url + "news") });
		case "getActivityList":
			return Table("List", new ArrayList { Table("ActivityID", "A1", "Name", "Daily login gift", "Site", "") });
		case "getTicket": {
			Hashtable board = new Hashtable();
			for (int i = 0; i < Daily.Length; i++) board["day" + i] = Daily[i];
			if (a.day >= 0 && a.dailyDate == DateTime.Today) return Table("Daily", board, "Day", a.day, "Items", "");
			a.day = a.day >= 0 && a.dailyDate == DateTime.Today.AddDays(-1) ? (a.day + 1) % Daily.Length : 0;
			a.dailyDate = DateTime.Today;
			return Table("Daily", board, "Day", a.day, "Items", Daily[a.day]);
		}
		case "CollectEvent/getEventList":
			return Table("Events", Table("EVENT-1", Event(a)), "Collected", a.goods);
		case "CollectEvent/getEvent":
			return Table("Valid", 1);
		case "CollectEvent/gainGoods":
			a.goods += 10;
			return Table("Collected", a.goods);
		case "CollectEvent/redeemGoods":
			for (int g = 0; g < GoodsNeeded.Length; g++) {
				if (a.goods < GoodsNeeded[g] || !a.redeemed.Add("GIFT-" + (7 + g))) continue;
				return Table("Event", Event(a), "GiftID", "GIFT-" + (7 + g), "token", GoodsIngots[g]);
			}
			return Table("Event", Event(a), "GiftID", "");
		case "SecretChar":
			a.secret[f["char"]] = f["step"];
			return new Hashtable();
		case "getStoreList": {
			Hashtable shop = new Hashtable();
			for (int i = 0; i < 48; i++) shop["C-" + i] = Table("Token", 10, "TokenD", 10);
			shop["SC-B-0"] = Table("Token", 30, "TokenD", 30);
			return Table("List", shop, "Suits", new ArrayList { "SC-B-0" });
		}
		case "buyItem":
		case "consumeItem":
			return new Hashtable();
		case "orderInsert":	// orders can't be checked here: nothing is granted
			return Table("Valid", 0);
		}
		return null;
	}

	Hashtable Event(Account a) {
		Hashtable e = Table("Type", "collect");
		for (int g = 0; g < GoodsNeeded.Length; g++)
			e["GIFT-" + (7 + g)] = Table("ItemNum", GoodsNeeded[g], "isRedeem", a.redeemed.Contains("GIFT-" + (7 + g)) ? 1 : 0);
		for (int m = 0; m <= 22; m++) e["MAP-" + m] = Table("GenerateDay", new ArrayList { 1, 8, 15, 22 });
		return e;
	}
}
