using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The time read from a time server, so stamina does not follow the device clock. Now is year 1
/// (the DateTime default) until a fetch has succeeded; after that it runs on with the real time.
/// </summary>
public class NetworkTime : Singleton<NetworkTime> {

	/// <summary>
	/// Address of the server whose HTTP Date header gives the time. Null or empty means no server,
	/// so every fetch fails.
	/// </summary>
	public static string ServerUrl;

	public delegate void NetworkTimeUpdated();

	public event NetworkTimeUpdated OnNetworkTimeUpdated;

	private static readonly HttpClient client = new HttpClient();

	private DateTime fetchedTime;
	private float fetchedRealtime;

	public DateTime Now {
		get {
			if (fetchedTime == default(DateTime))
				return fetchedTime;
			return fetchedTime.AddSeconds(Time.realtimeSinceStartup - fetchedRealtime);
		}
	}

	/// <summary>
	/// Fetches the time unless it is known already and force is false. The request runs beside the
	/// frames; a failed one leaves Now as it was.
	/// </summary>
	public void UpdateNetworkTime(bool force) {
		if (!force && Now.Year != 1)
			return;

		StartCoroutine(FetchTime(ServerUrl));
	}

	private IEnumerator FetchTime(string url) {
		Task<DateTimeOffset?> request = RequestDate(url);
		while (!request.IsCompleted)
			yield return null;

		if (request.Status != TaskStatus.RanToCompletion || request.Result == null) {
			Debug.Log("NetworkTime: no time from " + url + (request.Exception != null ? ": " + request.Exception.GetBaseException().Message : ""));
			yield break;
		}

		fetchedTime = request.Result.Value.UtcDateTime;
		fetchedRealtime = Time.realtimeSinceStartup;

		Stamina.OnNetworkTimeUpdated();
		if (OnNetworkTimeUpdated != null)
			OnNetworkTimeUpdated();
	}

	private static async Task<DateTimeOffset?> RequestDate(string url) {
		if (string.IsNullOrEmpty(url))
			return null;

		using (HttpResponseMessage response = await client.GetAsync(url)) {
			return response.Headers.Date;
		}
	}
}
