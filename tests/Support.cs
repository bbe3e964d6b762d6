// Test support: the engine stand-in and the game's statics are process-wide, so tests run one at a
// time and each starts from a fresh engine and a fresh game, as a new start of the app would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Fresh
{
	static Dictionary<FieldInfo, object> initial;

	// A fresh engine (no objects, no scenes, empty PlayerPrefs, clock at 0) and the static fields of
	// the game and of the SDK stand-ins back at the values they had before any test ran (growable
	// collections emptied).
	public static void Game()
	{
		Host.Reset();
		if (initial == null)
			initial = typeof(PlayerControl).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes().Where(IsSdk))
				.Where(t => !t.ContainsGenericParameters).Append(typeof(Singleton<NetworkTime>))
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (KeyValuePair<FieldInfo, object> field in initial) {
			field.Key.SetValue(null, field.Value);
			if (field.Value is IList list && !list.IsFixedSize)
				list.Clear();
			else if (field.Value is IDictionary dictionary)
				dictionary.Clear();
		}
	}

	// The engine's own statics are reset by Host.Reset; the SDK stand-ins' are not.
	static bool IsSdk(Type type)
	{
		string ns = type.Namespace ?? "";
		return ns == "UnityEngine.Advertisements" || (ns != "UnityEngine" && !ns.StartsWith("UnityEngine."));
	}
}
