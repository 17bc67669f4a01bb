// Stand-ins for the plug-ins that can't be had here: the Google Mobile Ads SDK, Everyplay (video
// recording), the Google Play services plug-in, and the SSAO image effect. They keep state only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView
	{
		public static BannerView shown;
		public bool loaded;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request) => loaded = true;
		public void Show() => shown = this;
		public void Hide()
		{
			if (shown == this)
				shown = null;
		}
		public void Destroy() => Hide();
	}

	public class InterstitialAd
	{
		public static InterstitialAd shown;
		public event EventHandler<EventArgs> AdLoaded;
		public InterstitialAd(string adUnitId) { }
		/// <summary>
		/// Raises AdLoaded at once, inside LoadAd, with no request made; the Google Mobile Ads
		/// plug-in raises it later, once an ad has arrived.
		/// </summary>
		public void LoadAd(AdRequest request) => AdLoaded?.Invoke(this, EventArgs.Empty);
		public void Show() => shown = this;
		public void Destroy()
		{
			if (shown == this)
				shown = null;
		}
	}
}

public static class Everyplay
{
	public static bool recording, sharing;
	public static Dictionary<string, object> metadata = new Dictionary<string, object>();
	/// <summary>
	/// Adding a handler calls it at once with true and removing one does nothing, unlike Everyplay,
	/// which raises the event when recording becomes ready.
	/// </summary>
	public static event Action<bool> ReadyForRecording { add => value(true); remove { } }
	public static void SetMetadata(string key, object value) => metadata[key] = value;
	public static bool IsRecording() => recording;
	public static bool IsRecordingSupported() => true;
	public static void StartRecording() => recording = true;
	public static void StopRecording() => recording = false;
	public static void ShowSharingModal() => sharing = true;
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
	public int code;
	public bool IsSuccess => code == 0;
}

public class SA_Singleton<T> where T : SA_Singleton<T>, new()
{
	static T single;
	public static T instance => single ??= new T();
	Dictionary<string, Action> listeners = new Dictionary<string, Action>();
	internal static void Forget() => single = null;
	public void addEventListener(string eventName, Action handler) => listeners[eventName] = listeners.GetValueOrDefault(eventName) + handler;
	public void removeEventListener(string eventName, Action handler) => listeners[eventName] = listeners.GetValueOrDefault(eventName) - handler;
	protected void dispatch(string eventName) => listeners.GetValueOrDefault(eventName)?.Invoke();
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public void connect()
	{
		state = GPConnectionState.STATE_CONNECTED;
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult());
		dispatch("player_connected");
	}
	internal static void Disconnect()
	{
		state = GPConnectionState.STATE_DISCONNECTED;
		ActionConnectionResultReceived = null;
		Forget();
		SA_Singleton<GooglePlayManager>.Forget();
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public string shownLeaderBoard;
	public Dictionary<string, long> scores = new Dictionary<string, long>();
	public void LoadLeaderBoards() => dispatch("leaderboards_loaded");
	public void ShowLeaderBoardById(string leaderboardId) => shownLeaderBoard = leaderboardId;
	public void SubmitScoreById(string leaderboardId, long score) => scores[leaderboardId] = score;
}

public class SSAOEffect : MonoBehaviour
{
}
