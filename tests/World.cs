using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Finds things in the example's running scene, and the checks the tests share.
/// </summary>
static class World {
	// A fresh run of the example at scene `level`.
	public static void Start (int level) {
		Game.Reset();
		Game.Load(level);
	}

	public static T Find<T> () where T : Component {
		return Scene.objects.Select(go => go.GetComponent(typeof(T)) as T).FirstOrDefault(c => c != null);
	}

	public static GameObject Named (string name) {
		return Scene.objects.First(go => go.name == name);
	}

	public static GUITexture Tex (Transform t) {
		return (GUITexture)t.GetComponent(typeof(GUITexture));
	}

	public static void Near (Vector3 expected, Vector3 actual, float within = 0.01f) {
		Assert.True(Vector3.Distance(expected, actual) < within, expected + " vs " + actual);
	}
}
