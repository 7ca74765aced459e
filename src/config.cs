/*
 * Sets store-dependent menu state. Awake copies Store and the version from PRSettings, then picks
 * the rate texture, rate link, lite flag and buy link by Store index. Start runs after Awake and
 * sets the trial flag and the quit button texture from that state. Buy_WP8 and UpdateTrial hide
 * the trial button and restore the normal quit texture when not in trial.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class config : MonoBehaviour  {
	public string bundleVersion;
	public int Store;
	public bool isLite;
	public bool isTrial;
	public Texture[] store_menu;
	public string[] store_link;
	public Texture rate_texture;
	public string rate_link;
	public string buy_link;
	public Transform rate_butt;
	public Transform trial_butt;
	public Transform quit_butt;
	public Texture[] quit_texture;
	public Transform buy_frame;
	public Texture[] buy_texture;
	private string m_Receipt;

	public virtual void Awake () {
		Store = PRSettings.Store;
		bundleVersion = PRSettings.appVersion;
		// store_menu and store_link must each hold an entry at index Store.
		rate_texture = store_menu[Store];
		((GUITexture)((Component)rate_butt).GetComponent(typeof(GUITexture))).texture = store_menu[Store];
		rate_link = store_link[Store];
		isLite = false;
		// Stores 1 and 3 are lite. Store 1 buys via link 0, and stores 2 and 3 buy via link 2.
		// Other stores keep buy_link as set in the inspector.
		if( Store==1 ) {
			isLite = true;
			buy_link = store_link[0];
		} else if( Store==2 ) {
			buy_link = store_link[2];
		} else if( Store==3 ) {
			isLite = true;
			buy_link = store_link[2];
		} else if( Store==7 ) {
			((GUITexture)((Component)buy_frame).GetComponent(typeof(GUITexture))).texture = buy_texture[1];
		}
	}

	public virtual void Start () {
		isTrial = false;
		if( Store==7 ) {
			isTrial = true;
		}
		// For example, Store 7 (trial) or 1 and 3 (lite) use quit texture 1, Store 2 uses 2, and
		// all others use 0.
		if( isLite || isTrial ) {
			((GUITexture)((Component)quit_butt).GetComponent(typeof(GUITexture))).texture = quit_texture[1];
		} else if( Store==2 ) {
			((GUITexture)((Component)quit_butt).GetComponent(typeof(GUITexture))).texture = quit_texture[2];
		} else {
			((GUITexture)((Component)quit_butt).GetComponent(typeof(GUITexture))).texture = quit_texture[0];
		}
	}

	public virtual void Update () {
	}

	public virtual void Buy_WP8 () {
		if( !isTrial ) {
			((GUITexture)((Component)trial_butt).GetComponent(typeof(GUITexture))).enabled = false;
			((GUITexture)((Component)quit_butt).GetComponent(typeof(GUITexture))).texture = quit_texture[0];
		}
	}

	public virtual void UpdateTrial () {
		if( !isTrial ) {
			((GUITexture)((Component)trial_butt).GetComponent(typeof(GUITexture))).enabled = false;
			((GUITexture)((Component)quit_butt).GetComponent(typeof(GUITexture))).texture = quit_texture[0];
		}
	}

	public virtual void Main () {
	}
}
