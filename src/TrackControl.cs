/*
 * Holds per-track scene data in inspector fields: start grids, camera sets, the AI mesh, skybox,
 * minimap scale and offset, lightmap, audio and surface types.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class TrackControl : MonoBehaviour  {
	public Transform[] Grids;
	public TrackCamera[] StartCams;
	public TrackCamera[] TrackCams;
	public Mesh AI_mesh;
	public int AI_type;
	public Material SkyBox;
	public Texture Smallmap;
	public float MapScale = 512;
	public Vector2 MapOffset;
	public Texture Lightmap;
	public Vector4 Pos2UV = new Vector4();
	public AudioClip BGM;
	public AudioSource[] Env_sounds;
	public Texture DustTex;
	public SurfaceType[] Surf;

	public virtual void Awake () {
	}

	public virtual void Main () {
	}
}
