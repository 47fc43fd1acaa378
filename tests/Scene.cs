using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition("scene", DisableParallelization = true)]
public class SceneCollection { }

public static class Scene {
	// A fresh engine and a fresh game_data, as at a new start of the program.
	public static void fresh() {
		Host.Reset();
		typeof(game_data).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
	}
}
