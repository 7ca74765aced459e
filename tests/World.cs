using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Finds things in the example's running scene.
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
}
