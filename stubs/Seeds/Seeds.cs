// Stand-in for the Seeds SDK (not rebuilt): in-app messages and deep links come from the Seeds
// server, which can't be had here, so no message ever loads and no link arrives; IAP events
// are written to the log.
using System;
using UnityEngine;

public class Seeds
{
	public static readonly Seeds Instance = new Seeds();

	public event Action OnInAppMessageClosedIncomplete;

	/// <summary>No message ever loads here.</summary>
	public bool IsInAppMessageLoaded
	{
		get { return false; }
	}

	/// <summary>The request goes to a server that can't be reached, so nothing loads.</summary>
	public void RequestInAppMessage()
	{
	}

	/// <summary>No message is loaded, so nothing is shown.</summary>
	public void ShowInAppMessage()
	{
	}

	public void RecordIAPEvent(string key, double price)
	{
		Debug.Log("Seeds IAP event: key=" + key + " price=" + price);
	}

	public void RecordSeedsIAPEvent(string key, double price)
	{
		Debug.Log("Seeds Seeds-IAP event: key=" + key + " price=" + price);
	}
}

public class SeedsDeepLinks
{
	public static readonly SeedsDeepLinks Instance = new SeedsDeepLinks();

	/// <summary>Links come from the Seeds server, which can't be reached, so nothing raises this.</summary>
	public event Action<string> OnLinkArrived;
}
