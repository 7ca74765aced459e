using System;
using UnityEngine;

/// <summary>
/// A track surface, known by the physic material of its colliders; Car.surf_i is its index in
/// the track's Surf list.
/// </summary>
[Serializable]
public class SurfaceType {
	public PhysicMaterial material;
}
