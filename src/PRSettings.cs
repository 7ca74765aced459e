/*
 * Holds static build settings. config copies Store and appVersion from here in its Awake to pick
 * store-specific links and textures.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class PRSettings : MonoBehaviour  {
	static public int Store = 0;

	static public string bundleID = "com.EvvoLor.PocketRally";
	static public string appName = "Pocket Rally";
	static public string appVersion = "1.2.6";

	public virtual void Start () {
	}

	public virtual void Update () {
	}

	public virtual void Main () {
	}
}
