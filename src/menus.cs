/*
 * Runs the game's front menu as a Unity component. Awake reshapes a few GUI elements so that they
 * keep fixed proportions at any aspect ratio. Start restores options and challenge progress from
 * PlayerPrefs and writes the options back. It then places a display copy of the saved car, fills
 * the race setup labels, and opens either the challenge screen or the trial buttons, according to
 * a one-shot flag that it reads and clears. ShowButts turns groups of GUI elements on or off, and
 * the screen changes use it.
 */
using UnityEngine;

/// <summary>
/// The menu component: its buttons, options, challenge screens and the car on show.
/// </summary>
[System.Serializable]
public partial class menus : MonoBehaviour
{
	public GUITexture menu_black;
	public Transform null_butt;
	public Texture2D fadeTexture;
	
	public config Config;
	public Car[] Cars;
	public Car mycar;
	
	public ChallengeList challengelist;
	public Challenge single_level;
	private Controller CarCtrl;
	/// <summary>
	/// Which screen is open; GoChallenge sets it to 3.
	/// </summary>
	private int menu_id = 0;
	private int car_id = 0;
	private int track_id = 0;
	private int buyback_id = 0;
	
	public int ChallengeCup = 0;
	private int ChallengeLevel = -1;
	public int[] ChallengePassed;
	private int GameLaps;
	private int CarCount;
	/// <summary>
	/// SpeedP and SpeedAI are indexes into setup_speed, so with SpeedP at 2 that array needs at
	/// least three textures.
	/// </summary>
	private int SpeedP = 2;
	private int SpeedAI = 1;
	private int ScreenGridX;
	private int ScreenGridY;
	private int single_mode = 0;
	private int black_count = 0;
	private string textAreaString = "text area";
	private int selectionGridInt = 0;
	private string[] selectionStrings = new string[] {"Normal Race", "Elimination", "Drift", "Free Practice"};
	
	
	public Texture[] Cars_menu;
	public Texture[] Tracks_menu;
	public Texture Tracks_menu_dark;
	public Texture[] challenge_menu;
	public Texture[] control_menu;
	public Texture[] camera_menu;
	public Texture[] option_menu;
	public Texture[] setup_speed;
	public Texture[] race_type;
	
	
	public Transform[] main_butt;
	public Transform[] credits_butt;
	public Transform[] options_tab;
	public Transform[] options_buttA;
	public Transform[] options_buttB;
	public Transform[] options_buttC;
	public Transform[] gamepad_butt;
	public Transform[] gamepadset_butt;
	public Transform[] tilt_butt;
	public Transform[] car_butt;
	
	public Texture[] left_butt_tex;
	public Texture[] right_butt_tex;
	public Texture[] check_tex;
	public Texture[] camera_tex;
	public Texture[] control_tex;
	
	public Transform[] track_butt;
	public Transform track_inst;
	public int slide_count = 0;
	
	public Transform[] challengeRoot_butt;
	public Transform[] challenge_butt;
	public Transform[] setup_butt;
	public Transform[] setup_buttB;
	public Transform[] quit_butt;
	public Transform[] buy_butt;
	public Transform[] trial_butt;
	public Transform[] unlock_butt;
	public Transform[] unlockcar_butt;
	public Transform[] unlocktrk_butt;
	public Transform[] rate_butt;
	
	public Transform select_dot;
	public Transform[] dot_arr;
	public Texture[] dot_tex;
	
	
	public AudioSource menu_sound;
	public AudioSource pos_sound;
	public AudioSource neg_sound;
	public AudioSource stamp_sound;
	public AudioSource menu_music;
	
	public int ControlMode = 0;
	public int control_length = 3;
	private int ControlAuto = 0;
	private int ControlHide = 0;
	private int CameraMode = 0;
	private float volume_sfx = 0.9f;
	private float volume_music = 0.9f;
	
	private int IGM = 0;
	private int RPM = 1;
	/// <summary>
	/// The steering bindings default to negative numbers, unlike the KeyCode values below, but they
	/// are saved and loaded as plain ints all the same.
	/// </summary>
	private int Control_steerL = -1;
	private int Control_steerR = -2;
	private int Control_acc = (int)KeyCode.JoystickButton0;
	private int Control_brake = (int)KeyCode.JoystickButton1;
	private int Control_camera = (int)KeyCode.JoystickButton3;
	private int Control_reset = (int)KeyCode.JoystickButton2;
	private int Control_pause = (int)KeyCode.Return;
	private int Control_index = 0;
	public float Control_tiltSen = 0.5f;
	
	/// <summary>
	/// Awake allocates this array with seven entries.
	/// </summary>
	private float[] axis_init;
	private float lastx;
	private float car_rotate = .15f;
	public Transform car_drag;
	
	public int[] cars_unlock;
	public int[] tracks_unlock;
	

	/// <summary>
	/// Read from PlayerPrefs in Start and reset there to 0, so a value set before the menu loads
	/// acts only once.
	/// </summary>
	public int awake_id = 0; 
	public int IsPassed = 0;
	
	public int focus_index = 0; 
	public bool dpad_pressed = true;
	public bool isMogaConnected = false;
	
	public string[] AchievementID;

public void Awake()
{
	Screen.sleepTimeout = SleepTimeout.NeverSleep;
	QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
	axis_init = new float[7];
	ChallengePassed = new int[2];
	// The 1.0F makes this float division; for example, a 1920x1080 screen gives a ratio of about
	// 1.778.
	float ratio = 1.0F *Screen.width / Screen.height;
	// A GUITexture's scale is a fraction of the viewport, with x relative to width and y to
	// height, so y = k*x*ratio gives a pixel height of k times the pixel width at any aspect. For
	// x = 0.2 at 16:9, y = 0.125*0.2*1.778 ≈ 0.044, which makes this button 1/8 as tall as it is
	// wide.
	float temp = 0.125f*main_butt[6].localScale.x * ratio;
	// localScale returns a Vector3 copy, so the change only takes effect when the copy is assigned
	// back.
	Vector3 scale = main_butt[6].localScale;
	 scale.y = temp; 
	 main_butt[6].localScale = scale;
	 // Each of these elements gets a height of half its pixel width.
	 temp = 0.5f*challenge_butt[6].localScale.x*ratio; 
	 scale = challenge_butt[6].localScale;
	 scale.y = temp;
	 challenge_butt[6].localScale = scale;
	 
	 temp = 0.5f*options_buttB[2].localScale.x*ratio; 
	 scale = options_buttB[2].localScale;
	 scale.y = temp;
	 options_buttB[2].localScale = scale;
	 temp = 0.5f*options_buttA[5].localScale.x*ratio; 
	 scale = options_buttA[5].localScale;
	 scale.y = temp;
	 options_buttA[5].localScale = scale;
	 
	 // With a factor of 1.0, both challenge root elements come out square in pixels.
	 temp = 1.0f*challengeRoot_butt[2].localScale.x*ratio; 
	 scale = challengeRoot_butt[2].localScale;
	 scale.y = temp;
	 challengeRoot_butt[2].localScale = scale;
	 temp = 1.0f*challengeRoot_butt[3].localScale.x*ratio; 
	 scale = challengeRoot_butt[3].localScale;
	 scale.y = temp;
	 challengeRoot_butt[3].localScale = scale;

}
	
public void Start()
{
	// Saving right after loading writes the defaults for any missing keys, so afterwards every
	// option key exists in PlayerPrefs.
	LoadOptions();
	SaveOptions();
	
	if (PlayerPrefs.HasKey ("ChallengeCup")){
		ChallengeCup = PlayerPrefs.GetInt ("ChallengeCup");
	}
	if (PlayerPrefs.HasKey ("ChallengePassed")){
		ChallengePassed[0] = PlayerPrefs.GetInt ("ChallengePassed");
	}
	if (PlayerPrefs.HasKey ("ChallengePassedII")){
		ChallengePassed[1] = PlayerPrefs.GetInt ("ChallengePassedII");
	}
	// car_id must be a valid index into Cars, because InstanCar uses it directly.
	if (PlayerPrefs.HasKey ("Car ID0")){
		car_id = PlayerPrefs.GetInt ("Car ID0");
	}
	if (PlayerPrefs.HasKey ("awake_id")){
		
		awake_id = PlayerPrefs.GetInt ("awake_id");
		PlayerPrefs.SetInt ("awake_id" , 0 );
	}
	if (PlayerPrefs.HasKey ("IsPassed")){
		
		IsPassed = PlayerPrefs.GetInt ("IsPassed");
		PlayerPrefs.SetInt ("IsPassed" , 0 );
	}
	
	menu_sound.volume = volume_sfx;
	pos_sound.volume = volume_sfx;
	neg_sound.volume = volume_sfx;
	stamp_sound.volume = volume_sfx;
	
	menu_music.volume = volume_music;
	
	// Laps and car count are reset on each Start and not loaded. The label shows CarCount-1, so
	// the default of 2 reads "1".
	GameLaps = 1 ;
	CarCount = 2 ;
	Time.timeScale = 1;
	// Integer division gives a 1/16 grid, for example 120 pixels on a 1920-wide screen.
	ScreenGridX = Screen.width / 16 ;
	ScreenGridY = Screen.height / 16 ;
	
	
	InstanCar (car_id);	
	
	(setup_butt[3].GetComponent(typeof(GUIText)) as GUIText).text = GameLaps.ToString();
	(setup_butt[4].GetComponent(typeof(GUIText)) as GUIText).text = (CarCount-1).ToString();
	(setup_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = setup_speed[SpeedP];
	(setup_butt[6].GetComponent(typeof(GUITexture)) as GUITexture).texture = setup_speed[SpeedAI];
	
	// This keeps ControlMode no higher than control_length-1; a stored mode of 7, for example,
	// becomes 4.
	control_length = 5 ; 
	if (ControlMode > control_length- 1 )
	{
	ControlMode = control_length- 1 ;
	}
	
	menu_music.Play();
	
	// An awake_id of 2 goes straight to the challenge screen, with the stamp when IsPassed is
	// nonzero. Any other value leaves the main menu as it is and adds the trial buttons in trial
	// builds.
	if (awake_id == 2){
		
		if (IsPassed !=0 ){
			GoChallengePassed();
		}else{
			GoChallenge();
		}
	}else{
		if (Config.isTrial)
		{
		ShowButts(trial_butt,true);
		}
	}
	
	
}


// Reads each option that is stored; the rest keep their defaults.
public void LoadOptions()
{
	// Each read is guarded by HasKey, so an absent key leaves the field initializer's default in
	// place.
	if (PlayerPrefs.HasKey ("Control Mode")) ControlMode = PlayerPrefs.GetInt ("Control Mode");
	if (PlayerPrefs.HasKey ("ControlAuto")) ControlAuto = PlayerPrefs.GetInt ("ControlAuto");
	if (PlayerPrefs.HasKey ("ControlHide")) ControlHide = PlayerPrefs.GetInt ("ControlHide");
	if (PlayerPrefs.HasKey ("Camera Mode")) CameraMode = PlayerPrefs.GetInt ("Camera Mode");
	if (PlayerPrefs.HasKey ("volume_sfx")) volume_sfx = PlayerPrefs.GetFloat ("volume_sfx");
	if (PlayerPrefs.HasKey ("volume_music")) volume_music = PlayerPrefs.GetFloat ("volume_music");
	if (PlayerPrefs.HasKey ("IGM")) IGM = PlayerPrefs.GetInt ("IGM");
	if (PlayerPrefs.HasKey ("RPM")) RPM = PlayerPrefs.GetInt ("RPM");
	if (PlayerPrefs.HasKey ("Control_steerL")) Control_steerL = PlayerPrefs.GetInt ("Control_steerL");
	if (PlayerPrefs.HasKey ("Control_steerR")) Control_steerR = PlayerPrefs.GetInt ("Control_steerR");
	if (PlayerPrefs.HasKey ("Control_acc")) Control_acc = PlayerPrefs.GetInt ("Control_acc");
	if (PlayerPrefs.HasKey ("Control_brake")) Control_brake = PlayerPrefs.GetInt ("Control_brake");
	if (PlayerPrefs.HasKey ("Control_camera")) Control_camera = PlayerPrefs.GetInt ("Control_camera");
	if (PlayerPrefs.HasKey ("Control_reset")) Control_reset = PlayerPrefs.GetInt ("Control_reset");
	if (PlayerPrefs.HasKey ("Control_pause")) Control_pause = PlayerPrefs.GetInt ("Control_pause");
	if (PlayerPrefs.HasKey ("Control_tiltSen")) Control_tiltSen = PlayerPrefs.GetFloat ("Control_tiltSen");
}

// Writes every option back; a race's Controller reads the bindings from here.
public void SaveOptions()
{
	PlayerPrefs.SetInt ("Control Mode", ControlMode);
	PlayerPrefs.SetInt ("ControlAuto", ControlAuto);
	PlayerPrefs.SetInt ("ControlHide", ControlHide);
	PlayerPrefs.SetInt ("Camera Mode", CameraMode);
	PlayerPrefs.SetFloat ("volume_sfx", volume_sfx);
	PlayerPrefs.SetFloat ("volume_music", volume_music);
	PlayerPrefs.SetInt ("IGM", IGM);
	PlayerPrefs.SetInt ("RPM", RPM);
	PlayerPrefs.SetInt ("Control_steerL", Control_steerL);
	PlayerPrefs.SetInt ("Control_steerR", Control_steerR);
	PlayerPrefs.SetInt ("Control_acc", Control_acc);
	PlayerPrefs.SetInt ("Control_brake", Control_brake);
	PlayerPrefs.SetInt ("Control_camera", Control_camera);
	PlayerPrefs.SetInt ("Control_reset", Control_reset);
	PlayerPrefs.SetInt ("Control_pause", Control_pause);
	PlayerPrefs.SetFloat ("Control_tiltSen", Control_tiltSen);
}

// Shows car id on car_drag in place of the car shown before; no race drives it here.
public void InstanCar(int id)
{
	// The previous display car is destroyed first, so only one stays in the scene; on the first
	// call mycar is normally null.
	if (mycar != null)
		Destroy (mycar.gameObject);
	// The new car takes the position and rotation of car_drag. Its Controller is then disabled, so
	// it sits as a static model and does not respond to input.
	mycar = Instantiate (Cars[id], car_drag.position, car_drag.rotation) as Car;
	(mycar.GetComponent(typeof(Controller)) as Controller).enabled = false;
}

// Opens the challenge screen, menu 3.
public void GoChallenge()
{
	// Only the main and challenge root groups are switched here; other groups keep their current
	// visibility.
	ShowButts(main_butt, false);
	ShowButts(challengeRoot_butt, true);
	menu_id = 3;
}

// The challenge screen after a passed challenge, stamped.
public void GoChallengePassed()
{
	GoChallenge();
	stamp_sound.Play();
}

/// <summary>
/// Enables or disables the GUITexture and GUIText on each element. A missing component comes back
/// null from the as cast and is skipped, so elements that have neither are left alone.
/// </summary>
public void ShowButts(Transform[] butt_arr, bool show)
{
	foreach (Transform butt in butt_arr)
	{
		GUITexture guitex = butt.GetComponent(typeof(GUITexture)) as GUITexture;
		if (guitex != null)
			guitex.enabled = show;
		GUIText guitext = butt.GetComponent(typeof(GUIText)) as GUIText;
		if (guitext != null)
			guitext.enabled = show;
	}
}

}
