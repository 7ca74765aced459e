/*
 * Plain serializable data for one camera position on a track, held in TrackControl arrays.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class TrackCamera  {
	public Transform trans;
	public float fov = 45;
	public int AI_index;
	public float radius = 30;
	public int flag;
	public Vector3 crane = Vector3.zero;
}
