// Stand-in for the Soomla SDK's key-value storage (not rebuilt): the store keeps its own
// small values; here they are kept in PlayerPrefs.
using UnityEngine;

namespace Soomla
{
	public static class KeyValueStorage
	{
		/// <summary>The stored value, or null when the key was never set.</summary>
		public static string GetValue(string key)
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
		}

		public static void SetValue(string key, string val)
		{
			PlayerPrefs.SetString(key, val);
		}

		public static void DeleteKeyValue(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}
	}
}
