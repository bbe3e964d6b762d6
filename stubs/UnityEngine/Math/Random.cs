// Stand-in for the Unity engine (not rebuilt): Random (seeded, so runs repeat; the host's Reset reseeds
// it with 0) and LayerMask (layer names are the engine's built-in ones, and any other name gets the next
// free user layer from 8 up the first time it is named).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		public static float value { get { return (float)rng.NextDouble(); } }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// The upper end excluded (min when both are equal).
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			return min < max ? min + rng.Next(max - min) : min - rng.Next(min - max);
		}
	}

	public struct LayerMask
	{
		// The engine's layers, then the project's: 8 is the player's (OneWayPlatformEnabler.PlayerLayer).
		// Other names the game asks for get the next free layer.
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player" };
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		static int nextUserLayer = 9;
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			int layer;
			if (layers.TryGetValue(layerName, out layer))
				return layer;
			layer = System.Array.IndexOf(builtIn, layerName);
			if (layer < 0)
			{
				if (nextUserLayer > 31)
					return -1;
				layer = nextUserLayer++;
			}
			layers[layerName] = layer;
			return layer;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0)
					mask |= 1 << l;
			}
			return mask;
		}

		internal static void Reset() { layers.Clear(); nextUserLayer = 9; }
	}
}
