// Stand-in for the Android Native / Google Play plug-in (UnionAssets): unpaid billing, the rating popup and host-filled leaderboards.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE {
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent {
		public string name;
		public object data;
		public EventDispatcher dispatcher;
	}

	public class EventDispatcher : MonoBehaviour {
		Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

		public void addEventListener(string name, DataEventHandlerFunction f) {
			if (!listeners.ContainsKey(name)) listeners[name] = new List<DataEventHandlerFunction>();
			listeners[name].Add(f);
		}

		public void removeEventListener(string name, DataEventHandlerFunction f) {
			if (listeners.ContainsKey(name)) listeners[name].Remove(f);
		}

		public void dispatch(string name, object data) {
			if (!listeners.ContainsKey(name)) return;
			CEvent e = new CEvent { name = name, data = data, dispatcher = this };
			foreach (DataEventHandlerFunction f in listeners[name].ToArray()) f(e);
		}
	}
}

public class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new() {
	static T _instance;
	public static T instance {
		get {
			if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return _instance;
		}
	}
}

public class GooglePurchaseTemplate {
	public string SKU;
}

public class GoogleProductTemplate {
	public string SKU;
	public string price;
}

public class BillingResult {
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == 0; } }

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null) {
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}
}

public class AndroidInventory {
	// Test hook: SKUs the store reports as owned. Nothing but tests may fill it.
	public static List<string> owned = new List<string>();
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public bool IsProductPurchased(string SKU) { return owned.Contains(SKU); }
}

// Answers come on the next frame, as the store's would.
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	public static Dictionary<string, string> prices = new Dictionary<string, string>();
	public AndroidInventory inventory = new AndroidInventory();
	List<string> skus = new List<string>();
	List<CEvent> pending = new List<CEvent>();

	void later(string name, BillingResult r) { pending.Add(new CEvent { name = name, data = r }); }

	public void addProduct(string SKU) { skus.Add(SKU); }

	/// <summary>
	/// Setup always succeeds here without reaching Google Play; the plug-in reports the store's
	/// real setup result.
	/// </summary>
	public void loadStore() { later("on_billing_setup_finished", new BillingResult(0, "Setup successful.")); }

	public void retrieveProducDetails() {
		// Prices come from the static prices table in this stub, empty where a SKU has none; the
		// plug-in gets them from Google Play.
		inventory.products = skus.Select(s => new GoogleProductTemplate { SKU = s, price = prices.TryGetValue(s, out string p) ? p : "" }).ToList();
		later("on_retrieve_produc_finished", new BillingResult(0, "Inventory refresh successful."));
	}

	public void purchase(string SKU) {
		// Every purchase is answered as canceled by the user (response 1) in this stub; the
		// plug-in opens the Google Play purchase flow.
		later("on_product_purchased", new BillingResult(1, "User canceled.", new GooglePurchaseTemplate { SKU = SKU }));
	}

	public void consume(string SKU) {
		bool ok = AndroidInventory.owned.Remove(SKU);
		later("on_product_consumed", new BillingResult(ok ? 0 : 8, ok ? "Successful consume." : "Item not owned.", new GooglePurchaseTemplate { SKU = SKU }));
	}

	void Update() {
		CEvent[] now = pending.ToArray();
		pending.Clear();
		foreach (CEvent e in now) dispatch(e.name, e.data);
	}
}

public class AndroidRateUsPopUp : EventDispatcher {
	public static AndroidDialogResult answer = AndroidDialogResult.CLOSED;
	string url;

	/// <summary>
	/// The title, message and button texts are ignored in this stub; the plug-in shows them in a
	/// native dialog.
	/// </summary>
	public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no) {
		AndroidRateUsPopUp p = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
		p.url = url;
		return p;
	}

	/// <summary>
	/// The preset static answer is dispatched on the popup's first frame without waiting, whereas
	/// in the plug-in it comes when the user picks a button.
	/// </summary>
	void Update() {
		if (answer == AndroidDialogResult.RATED) Application.OpenURL(url);
		dispatch("complete", answer);
		Destroy(gameObject);
	}
}

public class GPScore {
	public long score;
	public string playerId;
	public GPBoardTimeSpan timeSpan;
	public GPCollectionType collection;

	public GPScore(long score, string playerId, GPBoardTimeSpan timeSpan = GPBoardTimeSpan.ALL_TIME, GPCollectionType collection = GPCollectionType.GLOBAL) {
		this.score = score;
		this.playerId = playerId;
		this.timeSpan = timeSpan;
		this.collection = collection;
	}
}

public class GPLeaderBoard {
	public string id;
	public List<GPScore> scores = new List<GPScore>();

	public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection) {
		return scores.Where(s => s.timeSpan == timeSpan && s.collection == collection).OrderByDescending(s => s.score).ElementAtOrDefault(rank - 1);
	}
}

public class GooglePlayerTemplate {
	public string playerId;
	public string name;
	public Texture2D icon;
	public Texture2D image;
}

// The host puts boards and players in; they go with the scene.
public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();
	Dictionary<string, GooglePlayerTemplate> players = new Dictionary<string, GooglePlayerTemplate>();

	public static void AddLeaderBoard(string id, params GPScore[] scores) {
		instance.boards[id] = new GPLeaderBoard { id = id, scores = scores.ToList() };
	}

	public static void AddPlayer(string playerId, string name, Texture2D icon = null, Texture2D image = null) {
		instance.players[playerId] = new GooglePlayerTemplate { playerId = playerId, name = name, icon = icon, image = image };
	}

	public GPLeaderBoard GetLeaderBoard(string id) { return id != null && boards.TryGetValue(id, out GPLeaderBoard b) ? b : null; }

	public GooglePlayerTemplate GetPlayerById(string id) { return id != null && players.TryGetValue(id, out GooglePlayerTemplate p) ? p : null; }

	// No Google Play screen can be shown here.
	public void ShowAchievementsUI() { Debug.Log("Google Play: achievements"); }
}
