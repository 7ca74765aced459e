/*
 * Runs one race scene: it builds the track and cars from fixed settings, steps a timed state
 * machine through intro, countdown, racing, results and pause, and records or plays back the first
 * car's inputs. Awake fills settings through InitCardboard, then creates the track and every car
 * and links each car's Controller back to this component. FixedUpdate records a replay frame,
 * ranks cars with SortPosition and advances GameState while updating HUD, camera and results.
 * OnGUI shows the race clock, handles mouse and gamepad input on the results and pause screens,
 * and runs the screen fade; once a fade-out ends it loads the next scene. Progress is kept in
 * PlayerPrefs, and replays in a binary Replay.dat file that SaveReplay and LoadReplay write and
 * read in the same field order.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class GameControl : MonoBehaviour 
{
	//GameMode Controll
	public bool isLite = false;
	
	//Replay
	private CarControl[] replay;
	private CarControl replayDelta;
	/// <summary>
	/// Index of the next replay frame to record or read. Start and ResetReplay reset it to 0.
	/// </summary>
	public int replay_i;
	/// <summary>
	/// Number of recorded frames. It is copied from replay_i when car 0 finishes, and it is the
	/// frame count written to and read from Replay.dat.
	/// </summary>
	public int total_i;
	/// <summary>
	/// Set to 0 in Awake and read from the "Replay" pref in ResetReplay. It decides whether HUD,
	/// logo, music choice and screenshots use their playback behaviour.
	/// </summary>
	private int isReplay;
	/// <summary>
	/// One frame is stored per FixedUpdate, so at a fixed timestep of 0.02 s this holds 720 s of
	/// driving.
	/// </summary>
	public int ReplayMax = 36000;
	
	//Scene introduction
	public Texture2D fadeTexture;
	/// <summary>
	/// Overlay opacity, stepped by 0.017 per OnGUI call and clamped to 0..1 only when drawn, so
	/// values above 1 hold the screen fully covered for longer.
	/// </summary>
	public float fadeAlpha;
	/// <summary>
	/// 1 fades the overlay out to reveal the scene, -1 fades it in to cover the scene, and 0 means
	/// idle. A scene load waits for this to return to 0 after a fade that covers the screen.
	/// </summary>
	public int fadeDir;
	public int fadeWaitLevel = -1;	  	// 0 for menu scene; 1 for restart; 10 for replay
	public Texture2D ReadyTexture;
	public Texture2D GoTexture;
	public Texture2D[] InfoTexture;
	/// <summary>
	/// When 1 during playback, Update saves one PNG for every rendered frame.
	/// </summary>
	public int screenshot;
	
	/// <summary>
	/// FixedUpdate moves 0 to 1 six seconds after Start and 1 to 2 one second later, and 2 to 3
	/// when car 0 finishes. PauseGame and ResumeGame switch between 2 and 10.
	/// </summary>
	public int GameState; // 0 for enter scene, 1 for ready, 2 for Gogogo, 3 for end game, 10 for pause.
	
	public int game_type; // 0 is Speed attack, 1 is Circuit race.
	public int GameLaps; // Lap(s) for circuit race.
	public int CarCount = 1;
	
	public float attack_time; // If couldn't finish game in time in attack mode, game ended.
	/// <summary>
	/// Count of challenge levels passed per cup, indexed by ChallengeCup. It has two entries, so
	/// ChallengeCup must be 0 or 1.
	/// </summary>
	public int[] ChallengePassed; //Challenge level already passed
	public int ChallengeLevel = -1;
	public int ChallengeCup =  -1;
	public bool IsPassed;
	
	public int track_id;
	
	/// <summary>
	/// Awake sizes CarChoose, car_speed and car_grid to 4, so GetLevel and LoadReplay need CarCount
	/// of 4 or less.
	/// </summary>
	public int[] CarChoose;
	public float[] car_speed;
	/// <summary>
	/// Start offset on the AI path, wrapped by CircleIndex. A car with a negative value starts with
	/// laps set to -1.
	/// </summary>
	public int[] car_grid;
	public Car[] Cars;
	/// <summary>
	/// CarPos[car] is that car's 1-based rank. PosCar[rank - 1] is the car at that rank.
	/// SortPosition fills both as inverses of each other.
	/// </summary>
	public int[] CarPos;
	public int[] PosCar;
	
	public TrackControl[] Tracks;
	public CameraControl GameCamera;
	
	public Transform GUI_steering;
	public SurfaceType[] Surf;
	private Car[] mycar;
	public TrackControl mytrack;
	/// <summary>
	/// Number of AI path points. Each point takes two vertices of AI_mesh, so a 2000-vertex mesh
	/// gives 1000 points.
	/// </summary>
	private int AI_count;
	
	public Controller[] CarCtrl;
		
	public float GameStartTime;

	/// <summary>
	/// Time of the previous Update in real seconds, so deltatime does not depend on Time.timeScale
	/// and keeps counting while paused.
	/// </summary>
	private float realtime;
	private float deltatime;
	private float avgdelta;
	private float sumdelta;
	private int delta_i;
	private bool skip;
	/// <summary>
	/// Index of the track camera last chosen by SwitchCamera.
	/// </summary>
	public int trackcam_i;

	
	/// <summary>
	/// Car model for the next respawned speed-attack car. It starts as car 0's model and steps
	/// through Cars with wraparound.
	/// </summary>
	public int random_id;
	
//GUI controls	
	public GUIText GUI_pos;
	public GUIText GUI_laps;
	public GUIText GUI_best;
	public GUIText GUI_last;
	public GUIText GUI_time;
	public GUIText GUI_target;
	public GUITexture GUI_timeplate;
	public GUITexture GUI_attackplate;
	public GUITexture GUI_info;
	public GUITexture GUI_type;
	public Texture[] tex_type;
	public GUITexture GUI_logo;
	
	public GUIText GUI_kmh;
	public GUITexture GUI_kmhtext;
	
	public GUITexture GUI_map;
	public GUITexture[] GUI_dot;
	public RotateGUI guis;
	
	public AudioSource ReadyGo;
	
	//Show results
	public Transform time_pref;
	public Transform text_pref;
	public Transform[] result_time;
	public Transform[] result_pos;
	public Transform[] result_name;
	public Texture2D[] name_tex;
	public Texture2D[] pos_tex;
	
	//Wrong way
	public bool IsWrongway;
	
	//Buttons
	public Transform[] result_butt;
	public Texture[] result_text;
	public Transform[] pause_butt;
	
	public AudioSource menu_sound;
	
	public Transform[] controls_tilt;
	public Transform[] controls_b1;
	public Transform[] controls_b2;
	public Transform[] controls_slider;
	public Transform[] controls_wheel;
	public Transform controls_pause;
	
	public int ControlMode = 1;
	public int ControlAuto = 1;
	public int ControlHide = 1;
	public int CameraMode = 1;
	public float volume_sfx = 0.9f;
	public float volume_music = 0.9f;
	public int IGM = 1;
	public int RPM = 1;
	public AudioSource BGM;
	
	
	/// <summary>
	/// Reset to false when results appear, so a mouse release only counts if its press also
	/// happened on the results screen.
	/// </summary>
	private bool touch_clear;
	private int updatecount;				//for screenshot
	private int fixedupdatecount;
	
	//ApplicationPause
	public bool ApplicationPaused = false;
	
	//Gamepad
	public int focus_index;
	/// <summary>
	/// Edge latch for gamepad input: a direction or button acts only on the first OnGUI call it is
	/// held, and the latch clears once nothing is held. Setting it true on entering results or
	/// pause keeps a still-held button from firing at once.
	/// </summary>
	public bool dpad_pressed = false;

	// Init objects; all basic results carry on here.
	public void Awake()
	{
		// Keeps the display from dimming during a race that may have no touch input.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		// These arrays must exist before InitCardboard writes into them.
		ChallengePassed = new int[2];
		CarChoose = new int[4];
		car_speed = new float[4];
		car_grid = new int[4];
		
		
		replayDelta = new CarControl();
		// Holds references only. Each frame object is created when it is recorded or loaded.
		replay = new CarControl[ReplayMax] ;
		isReplay = 0; //0 for recording, 1 for playing back.
	
	
		// Overwrites game type, track, laps, car setup and control options with fixed values.
		// GetLevel and LoadOptions are not called on this path.
		InitCardboard();
		
		
		// With InitCardboard's attack_time of 100 this shows "01:40.00".
		GUI_target.text = DisplayTime(attack_time);
		
		//Carpassed number
		ChallengeLevel = -1;
		ChallengePassed[0] = 0;
		ChallengePassed[1] = 0;
		ChallengeCup = 0;

		// Sized by the CarCount that InitCardboard just set.
		mycar = new Car[CarCount];
		CarCtrl = new Controller[CarCount];
		CarPos = new int[CarCount];
		PosCar = new int[CarCount];
		
		// Show Racing Type in GUI
		GUI_type.texture = tex_type[game_type];
		
		//Load track and initialize track data
		mytrack = Instantiate(Tracks[track_id],Vector3.zero, Quaternion.identity) as TrackControl;
		mytrack.transform.Rotate(Vector3.up * 180);
		AI_count = mytrack.AI_mesh.vertexCount/2;
		RenderSettings.skybox = mytrack.SkyBox;
		GUI_map.texture = mytrack.Smallmap;
		BGM.clip = mytrack.BGM;
		BGM.volume = volume_music;
		ReadyGo.volume = volume_sfx;
		menu_sound.volume = volume_sfx;
		// Environment sounds keep their relative loudness, scaled by the effects volume.
		for(int j=0; j<mytrack.Env_sounds.Length;j++)
			mytrack.Env_sounds[j].volume = mytrack.Env_sounds[j].volume * volume_sfx;
		Surf = mytrack.Surf;//Load Track data from track_info
		
		//Create Cars, Load Cars data from  car_info,  
		for(int i=0; i<CarCount; i++)
		{
			//Specify Cars properties from car_info
			mycar[i] = InstantiateCar(CarChoose[i],CircleIndex(car_grid[i],AI_count));
			// Scales the car's speed by its factor. At the finish, FixedUpdate divides these back
			// out.
			mycar[i].TopSpeed *= car_speed[i];
			mycar[i].Acceleration *= car_speed[i];
			mycar[i].SpeedMultiply = car_speed[i];
			// The car and its Controller both call back into this component.
			mycar[i].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
			mycar[i].PlayerCar = false;
			
			//Specify Controller properties; AI_index is current index on track (AI_path)
			CarCtrl[i] = mycar[i].GetComponent(typeof(Controller)) as Controller;
			CarCtrl[i].AI_mesh = mytrack.AI_mesh;
			CarCtrl[i].ControlType = 1;  //Scene is intro
			CarCtrl[i].GUI_steering = GUI_steering;
			CarCtrl[i].AI_speed = car_speed[i];
			// Cars starting behind the path's point 0 begin at lap -1.
			if(car_grid[i]<0)CarCtrl[i].laps = -1;
			else CarCtrl[i].laps = 0;
			CarCtrl[i].AI_index = CircleIndex(car_grid[i],AI_count);
			CarCtrl[i].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
			
			// The track lightmap is only applied when both the car body and the lightmap exist.
			if(mycar[i].carbody!=null && mytrack.Lightmap!=null)
			{
				Material m = mycar[i].carbody.renderer.material;
				
				if(m!=null)
				{
		  			m.SetTexture("_lightmap",mytrack.Lightmap);
					m.SetVector("_pos2uv",mytrack.Pos2UV);
				}
			}
		}
		
		random_id = CarChoose[0];
		
		//Set First car as Player Car
		mycar[0].PlayerCar = true;
		
		//Camera Setting
		GameCamera.target = mycar[0].transform;
		GameCamera.mycar = mycar[0];
		Time.timeScale = 1;
		
		
		//Hide steering GUI
		guis = GUI_steering.GetComponent(typeof(RotateGUI)) as RotateGUI;
		guis.Show = false;
		
		// ControlType 0 is the state in which FixedUpdate records frames, and 2 is the state in
		// which it feeds them back.
		if(isReplay==0)
		{
			CarCtrl[0].ControlType = 0;
			GameCamera.IsReplay = false;
		}
		else if(isReplay==1)
		{
			CarCtrl[0].ControlType = 2;
			GameCamera.IsReplay = true;
		}
		
		
		// Whatever the branch above chose, car 0 starts the intro at ControlType 1 like the other
		// cars.
		CarCtrl[0].ControlType = 1;
		fadeDir = 1;
		// Starting at 2 with a fade that reveals the scene keeps the screen fully covered for
		// about 59 OnGUI calls ((2 - 1) / 0.017). It then takes about 59 more calls to clear.
		fadeAlpha = 2;
	}
	
	public void Start()
	{
		//Initialize Game State
		GameState = 0;	
		
		//Record for Game Start Time
		GameStartTime = Time.fixedTime;
		//Record for Replay init
		replay_i = 0;
		
		//Initialize Cameras
		GameCamera.TrackCam = mytrack.TrackCams[0];
		realtime = Time.realtimeSinceStartup;
		
		// Shows the current lap, one more than laps completed, so 0 completed with GameLaps 2
		// reads "1/2".
		GUI_laps.text = CarCtrl[0].Player_laps + 1 + "/"+ GameLaps;
		
		// Ranks the cars before the first FixedUpdate so CarPos is valid for GUI_pos and OnGUI.
		SortPosition();
		GUI_pos.text = CarPos[0] + "/"+ CarCount;
		
		GameCamera.IsStart = true;
		GameCamera.trackcam_i = 0;
		// The intro uses start camera 0, which replaces the TrackCams[0] assignment made earlier
		// in Start.
		GameCamera.TrackCam = mytrack.StartCams[0];
		

	}
	
	public void Update()
	{
		//Save Screenshot
		updatecount++;	
		deltatime = Time.realtimeSinceStartup - realtime;
		realtime = Time.realtimeSinceStartup;
		
		// Screenshots are taken only during playback. D5 numbering gives names like
		// Screenshot00042.png, so files sort in frame order.
		if(screenshot==1 && isReplay==1)
		{
			string savePath = Application.persistentDataPath + "/Screenshot" + string.Format("{0:D5}", updatecount) + ".png";
			Application.CaptureScreenshot(savePath);
		}
		
	}
	
	public void FixedUpdate()
	{
		int i = 0;
		
		fixedupdatecount++;
		//Update UI data
		GUI_kmh.text = mycar[0].kmh.ToString();
		
		// Ranking runs every step, so positions and each controller's gap fields stay current for
		// the HUD and the AI.
		SortPosition();
		
		
		//Replay control
		if(CarCtrl[0].ControlType==0)
		{
			if(replay_i < ReplayMax)
			{
				// A new object per frame keeps later changes to the controller's replayDelta out
				// of frames already stored.
				replay[replay_i] = new CarControl();
				replay[replay_i].steer = CarCtrl[0].replayDelta.steer;
				replay[replay_i].throttle = CarCtrl[0].replayDelta.throttle;
				replay[replay_i].handbrake = CarCtrl[0].replayDelta.handbrake;
				replay[replay_i].stop = CarCtrl[0].replayDelta.stop;
				replay[replay_i].reset = CarCtrl[0].replayDelta.reset;
				replay_i ++;
			}
		}
		else if(CarCtrl[0].ControlType==2)
		{
			CarCtrl[0].replayDelta = replay[replay_i+1];
			replay_i ++;
			
			if(replay_i > total_i-1)
				CarCtrl[0].ControlType = 1;
			if(replay_i > ReplayMax -2)
				CarCtrl[0].ControlType = 1;
		}
		
		if(GameState==0)
		{
			// Four seconds into the intro, start camera 1 is placed 5 units ahead, 3 left and 2 up
			// from car 0. It is then turned 145° and tilted 5° so it faces back toward the car,
			// and the race-type banner is shown.
			if(Time.fixedTime - GameStartTime > 4)
			{
				GameCamera.trackcam_i = 1;
				GameCamera.TrackCam = mytrack.StartCams[1];
				GameCamera.TrackCam.trans.position = mycar[0].transform.position + 5*mycar[0].transform.forward - 3 * mycar[0].transform.right + 2 * Vector3.up;
				GameCamera.TrackCam.trans.rotation = mycar[0].transform.rotation;
				GameCamera.TrackCam.trans.Rotate(5, 145, 0);
				GUI_type.enabled = true;
			}
			
			// At six seconds the countdown begins: the Ready sound plays and the HUD appears,
			// unless this is playback.
			if(Time.fixedTime - GameStartTime > 6)
			{
				GameState = 1;
				GUI_type.enabled = false;
				
				if(isReplay == 1)
					GUI_logo.enabled = true;
	
				ReadyGo.Play();
				GameCamera.IsStart = false;
				GameCamera.trackcam_i = 0;
				GameCamera.TrackCam = mytrack.TrackCams[0];
				
				if(isReplay!=1)
					EnableHUD();	//GUI Show in game
				SwitchCamera();
			}
		}
				
		else if(GameState==1)
		{
			if(isReplay==0)
			GUI_info.enabled = true;
			SwitchCamera();
			// Go comes one second after Ready. Every controller enters the race together, and
			// GameStartTime restarts the race clock.
			if(Time.fixedTime - GameStartTime > 7)
			{
				GameState = 2;
				GUI_info.texture = GoTexture;
				
				GameCamera.IsStart = false;
				
				for(i=0; i<CarCount; i++)
				{
					CarCtrl[i].GameState = 2;// Enter GAME
				}
				GameStartTime = Time.fixedTime;

				// Music plays according to IGM when recording and according to RPM during
				// playback.
				if(isReplay==0 && IGM!=0)
					BGM.Play();
				else if(isReplay!=0 && RPM!=0)
					BGM.Play();
			}
		}
		
		else if(GameState==2)
		{
			
			// The wrong-way sign takes over the info panel. Otherwise the Go sign is hidden one
			// second after the start.
			if(IsWrongway)
			{
				GUI_info.texture = InfoTexture[0];
				GUI_info.enabled = true;
			}
			else if(Time.fixedTime - GameStartTime > 1)
			GUI_info.enabled = false;
			
			SwitchCamera();
			
			// Minimap dots use world x and z, shifted by MapOffset and divided by MapScale. With x
			// = 150, offset 50 and scale 10, the dot's x is 10.
			for(i=0; i<CarCount; i++)
			{
				float temp = (mycar[i].transform.position.x-mytrack.MapOffset.x)/mytrack.MapScale;
				Vector3 MapDot = GUI_dot[i].transform.localPosition;
				MapDot.x = temp;
				GUI_dot[i].transform.localPosition = MapDot;
				temp = (mycar[i].transform.position.z-mytrack.MapOffset.y)/mytrack.MapScale;
				MapDot = GUI_dot[i].transform.localPosition;
				MapDot.y = temp;
				GUI_dot[i].transform.localPosition = MapDot;
			}
			
			// A time of zero means no lap is complete yet, so the text is left unchanged.
			if(CarCtrl[0].BestTime != 0)
				GUI_best.text = DisplayTime(CarCtrl[0].BestTime);
			if(CarCtrl[0].LastTime != 0)
				GUI_last.text = DisplayTime(CarCtrl[0].LastTime);
			
			GUI_laps.text = CarCtrl[0].Player_laps + 1 + "/"+ GameLaps;
			
			// In speed attack, an AI car exactly 20 path points behind the player, counted across
			// the wrap, is replaced by the next model 60 points ahead. With AI_count 1000 and the
			// player at point 5, that is an AI car at 985. The test is for equality, so it only
			// triggers on a step where the gap is exactly 20.
			if(game_type == 0 && CarCount>1)
			{
				for(i=1; i<CarCount; i++)
				{
					if(CarCtrl[i].AI_index == CarCtrl[0].AI_index-20 || CarCtrl[i].AI_index == CarCtrl[0].AI_index+AI_count-20)
					{
						Destroy(mycar[i].gameObject);
						random_id = CircleIndex(random_id + 1, Cars.Length);
						// CreateCar puts the new car straight into race state, so it needs no
						// countdown.
						CreateCar(i,random_id,CircleIndex(CarCtrl[0].AI_index+60,AI_count));
					}
				}
			}
			
			
			// End the Game!
			if(CarCtrl[0].laps == GameLaps)
			{
				// Gamepad focus starts on the third result button, the one that returns to the
				// menu, and the latch keeps a held button from choosing it at once.
				dpad_pressed = true;
				focus_index = 2;
				
				GameState = 3;		//End Game

				GUI_info.enabled = false;
				GUI_logo.enabled = false;
				GameCamera.IsReplay = true;
				touch_clear = false;
				
				//*****Dispaly results
				DisableHUD();	//GUI_HUD Hide
				ShowButts(result_butt, true);		//Result buttons Show

				for(i=0;i<CarCount;i++)
				{ 
					// Undoes the speed factor applied when the cars were created.
					mycar[i].TopSpeed /= car_speed[i];
					mycar[i].Acceleration /=car_speed[i];
				}
				
				
				//Show Info (Time & Position )
				if(game_type==0)
				{
					result_time = new Transform[2];
					result_pos = new Transform[2];
					result_name = new Transform[2];
					
					for(i=0; i<2; i++)
					{
						result_time[i] = Instantiate(time_pref,new Vector3(0.53f,0.61f-i*0.08f,1),Quaternion.identity) as Transform; 
						result_pos[i] = Instantiate(text_pref, new Vector3(0.28f,0.614f-i*0.08f,1),Quaternion.identity) as Transform; 
						result_name[i] = Instantiate(text_pref, new Vector3(0.43f,0.614f-i*0.08f,1),Quaternion.identity) as Transform; 
						(result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[i+1];
					}
					
					//Success!:
					if(CarCtrl[0].TotalTime<=attack_time)
					{
						(result_butt[5]
							.GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[5];
						
						// Challenge progress only advances when the level just played is the next
						// unpassed one in this cup, so replaying an earlier level does not count
						// again.
						if(ChallengeLevel == ChallengePassed[ChallengeCup])
						{
							IsPassed = true;
							PlayerPrefs.SetInt("IsPassed", 1);
							ChallengePassed[ChallengeCup] ++;
						}
						
						// Moves result button 4 to the player's row. Rows start at y 0.616 and are
						// 0.08 apart, so 0.536 is the second row.
						float y = 0.616f;
						Vector3 v = result_butt[4].position;
						v.y = y;
						result_butt[4].position = v;
						
						(result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
						(result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " +  DisplayTime(CarCtrl[0].TotalTime);
						(result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
						(result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
					}
					else
					{
						(result_butt[5]
							.GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[0];
						
						float y = 0.536f;
						Vector3 v = result_butt[4].position;
						v.y = y;
						result_butt[4].position = v;
						
						(result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
						(result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " +  DisplayTime(CarCtrl[0].TotalTime);
						(result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
						(result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
					}
					
				}
				else if(game_type == 1)
				{		
					// PosCar[0] == 0 means car 0 is ranked first.
					if(PosCar[0]==0)
					{
						if(ChallengeLevel>-1)
							(result_butt[5]
								.GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[5];
						else (result_butt[5]
							.GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[1];
						
						if(ChallengeLevel == ChallengePassed[ChallengeCup])
						{
							IsPassed = true;
							PlayerPrefs.SetInt("IsPassed", 1);
							ChallengePassed[ChallengeCup]++;
						}
					}
					else
					{
						if(ChallengeLevel>-1)
							(result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[0];
						else if(CarPos[0] == 2)
							(result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[2];
						else if(CarPos[0] == 3)
							(result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[3];
						else if(CarPos[0] == 4)
							(result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[4];
					}
						
					result_time = new Transform[CarCount];
					result_pos = new Transform[CarCount];
					result_name = new Transform[CarCount];
					
					// Moves button 4 to the player's row; for rank 3 that is 0.616 - 2 * 0.08 =
					// 0.456.
					float y = 0.616f - (CarPos[0]-1) * 0.08f;
					Vector3 v = result_butt[4].position;
					v.y = y;
					result_butt[4].position = v;
							
					// Rows are laid out in rank order. Finished cars show best and total time with
					// their rank texture; cars still racing show placeholders and pos_tex[0].
					for(i=0; i<CarCount; i++)
					{
						result_time[i] = Instantiate(time_pref,new Vector3(0.53f,0.61f-i*0.08f,1),Quaternion.identity) as Transform; 
						result_pos[i] = Instantiate(text_pref, new Vector3(0.28f,0.614f-i*0.08f,1),Quaternion.identity) as Transform; 
						result_name[i] = Instantiate(text_pref, new Vector3(0.43f,0.614f-i*0.08f,1),Quaternion.identity) as Transform; 
						
						(result_name[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[PosCar[i]];
						
						if(CarCtrl[PosCar[i]].GameState==3)
						{
							(result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[PosCar[i]].BestTime) + "  " +  DisplayTime(CarCtrl[PosCar[i]].TotalTime);
							(result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[i+1];
						}
						else
						{
							(result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + "$$:$$.$$";
							(result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[0];
						}
					}
					
				}
				 
				// Freezes the replay length at the finish, and SaveReplay writes this many frames.
				total_i = replay_i;
			}
		}
		
		else if(GameState==3)
		{			
			//--------------Speed Attack
			if(game_type==0)
			{
				if(CarCtrl[0].TotalTime<=attack_time)
				{
					float y = 0.616f;
					Vector3 v = result_butt[4].position;
					v.y = y;
					result_butt[4].position = v;
					
					(result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
					(result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " +  DisplayTime(CarCtrl[0].TotalTime);
					(result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
					(result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
				}
				else
				{
					float y = 0.536f;
					Vector3 v = result_butt[4].position;
					v.y = y;
					result_butt[4].position = v;
					
					(result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
					(result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " +  DisplayTime(CarCtrl[0].TotalTime);
					(result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
					(result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
				}
						
			}
					//---------------Race
				else if(game_type == 1)
				{		
					float y = 0.616f - (CarPos[0]-1) * 0.08f;
					Vector3 v = result_butt[4].position;
					v.y = y;
					result_butt[4].position = v;
					
					for(i=0; i<CarCount; i++)
					{
						(result_name[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[PosCar[i]];
						
						if(CarCtrl[PosCar[i]].GameState==3)
						{
							(result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[PosCar[i]].BestTime) + "  " +  DisplayTime(CarCtrl[PosCar[i]].TotalTime);
							(result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[i+1];
						}
						else
						{
							(result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + "$$:$$.$$";
							(result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[0];
						}
					}
					
				}		
			SwitchCamera();	
			}
	}

	
	public void OnGUI()
	{
		// GUI_pos is updated here on every GUI event, independently of FixedUpdate.
		GUI_pos.text = CarPos[0] + "/"+ CarCount;
		
		// Gamepad menu navigation only runs when a joystick is connected.
		if(Input.GetJoystickNames().Length > 0)
		DpadControl();
		
		if(GameState==2)
		{
			// The speed attack clock counts from Go. The circuit clock shows the current lap once
			// LapStartTime is set, and the time since Go before that.
			if(game_type==0)
				GUI_time.text = DisplayTime(Time.fixedTime - GameStartTime);
			else if (game_type==1)
				if(CarCtrl[0].LapStartTime>0)
				GUI_time.text = DisplayTime(Time.fixedTime - CarCtrl[0].LapStartTime);
				else GUI_time.text = DisplayTime(Time.fixedTime - GameStartTime);
		}
		else if(GameState==3)
		{		
			//Buttons
			if(Input.GetMouseButtonDown(0))
				touch_clear = true;
			// A click is a press followed by a release over a button. Button 0 restarts (1),
			// button 1 opens the replay (10) and button 2 goes to the menu (0).
			if(Input.GetMouseButtonUp(0) && touch_clear)
			if(ButtRect(result_butt[0]).Contains(Input.mousePosition))
			{
					menu_sound.Play();
					fadeDir = -1;
					fadeAlpha = 0;
					fadeWaitLevel = 1;
			}
			else if(ButtRect(result_butt[1]).Contains(Input.mousePosition))
			{
					menu_sound.Play();
					fadeDir = -1;
					fadeAlpha = 0;
					fadeWaitLevel = 10;
			}
			else if(ButtRect(result_butt[2]).Contains(Input.mousePosition))
			{
					menu_sound.Play();
					fadeDir = -1;
					fadeAlpha = 0;
					fadeWaitLevel = 0;
			}
			
			// Only after the covering fade ends is progress saved and the scene loaded. Level 1 is
			// the menu, where awake_id 2 is set after a challenge and 0 otherwise; level 2 is the
			// race.
			if(fadeWaitLevel == 0 && fadeDir == 0){
				PlayerPrefs.SetInt("ChallengePassed",ChallengePassed[0]);
				PlayerPrefs.SetInt("ChallengePassedII",ChallengePassed[1]);
				PlayerPrefs.SetInt("ChallengeCup",ChallengeCup);
				if(ChallengeLevel >-1)
					PlayerPrefs.SetInt("awake_id", 2);
				else PlayerPrefs.SetInt("awake_id", 0);
				Application.LoadLevel(1);
				}
			else if(fadeWaitLevel == 1 && fadeDir == 0){
				PlayerPrefs.SetInt("ChallengePassed",ChallengePassed[0]);
				PlayerPrefs.SetInt("ChallengePassedII",ChallengePassed[1]);
				PlayerPrefs.SetInt("ChallengeCup",ChallengeCup);
				PlayerPrefs.SetInt("Replay",0);
				Application.LoadLevel(2);
				}
			else if(fadeWaitLevel == 10 && fadeDir == 0){
				// The replay file is written before the race scene reloads with Replay = 1 and
				// screenshots turned off.
				SaveReplay();
				PlayerPrefs.SetInt("ChallengePassed",ChallengePassed[0]);
				PlayerPrefs.SetInt("ChallengePassedII",ChallengePassed[1]);
				PlayerPrefs.SetInt("ChallengeCup",ChallengeCup);
				PlayerPrefs.SetInt("Replay",1);
				PlayerPrefs.SetInt("screenshot",0);
				Application.LoadLevel(2);
				}
		}
		else if(GameState==10)
		{
			// Pause menu: button 0 resumes, 1 restarts and 2 goes to the menu. Unlike the results
			// screen, no challenge progress is saved here.
			if(Input.GetMouseButtonUp(0) && ButtRect(pause_butt[0]).Contains(Input.mousePosition))
			{
				ResumeGame();
			}
			else if(Input.GetMouseButtonUp(0) && ButtRect(pause_butt[1]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				fadeDir = -1;
				fadeAlpha = 0;
				fadeWaitLevel = 1;
			}
			else if(Input.GetMouseButtonUp(0) && ButtRect(pause_butt[2]).Contains(Input.mousePosition))
			{		
				menu_sound.Play();
				fadeDir = -1;
				fadeAlpha = 0;
				fadeWaitLevel = 0;
			}
			
			if(fadeWaitLevel == 0 && fadeDir == 0){
				if(ChallengeLevel > -1)
					PlayerPrefs.SetInt("awake_id", 2);
				else PlayerPrefs.SetInt("awake_id", 0);
				Application.LoadLevel(1);
				}
			else if(fadeWaitLevel == 1 && fadeDir == 0){
				PlayerPrefs.SetInt("Replay",0);
				Application.LoadLevel(2);
				}
		}
	
		//Fade in-Out
		if(fadeDir == 1 && fadeAlpha > 0)
		{
			fadeAlpha -= 0.017f;
			float alpha = Mathf.Clamp01(fadeAlpha) ;
			Color color = GUI.color;
		    color.a = alpha;
		    GUI.color = color;
		    GUI.depth = -1000;
		    GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeTexture);
		    if(fadeAlpha <= 0)
		    {
		    	fadeAlpha = 0;
		    	fadeDir = 0;   
		    }
		}
    	else if(fadeDir == -1 && fadeAlpha < 1)
    	{
    		fadeAlpha += 0.017f;
    		float alpha = Mathf.Clamp01(fadeAlpha);
    		Color color = GUI.color;
    		color.a = alpha;
    		GUI.color = color;
    		GUI.depth = -1000;
    		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeTexture);
    		if(fadeAlpha >=1 )
		    {
			 	fadeAlpha = 1;
		    	fadeDir = 0;
		    }
    	}
    	else if(fadeDir == 0 && fadeAlpha == 1)
    	{
    		Color color = GUI.color;
    		color.a = 1;
    		GUI.color = color;
    		GUI.depth = -1000;
    		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeTexture);
    	}

	}
	
	
	//ApplicationPause
	public void OnApplicationPause(bool pauseStatus) {
		// Pauses only on the change into the paused state during a race, so repeated pause
		// callbacks do not pause twice.
		if(ApplicationPaused == false && pauseStatus && GameState == 2)
		{
			PauseGame();
		}
		
		ApplicationPaused = pauseStatus;
	}


	
	//DPad Control
	public void DpadControl()
 	{
		// Codes: 1 up, 2 down, 3 left, 4 right, 5 joystick button 0, 6 joystick button 1, 0 none.
		// Input is only read on the results screen, in pause, and while racing in playback.
		int dpad=0;
		Color selectColor = new Color();
		var colorTransparent = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		var colorGray = new Color(0.3f, 0.3f, 0.3f, 0.5f);
		
		//menu Control
		if((GameState==3 || GameState==10 || (GameState==2 && CarCtrl[0].ControlType == 2))) 
		{
			// The brightness of the selected button swings between 0.4 and 0.6 about once per
			// second.
			float blink = 0.5f + 0.1f * Mathf.Sin(Time.realtimeSinceStartup*6.28f);
			selectColor = new Color(blink,blink,blink,0.5f);
			
			if(Input.GetKey(KeyCode.UpArrow) || Input.GetAxis("Vertical")<-0.5f || Input.GetAxis("Axis6")< -0.5f)
			{
				if(dpad_pressed==false)
				{
					dpad = 1;dpad_pressed = true;
				}
			}
			else if(Input.GetKey(KeyCode.DownArrow) || Input.GetAxis("Vertical")> 0.5f || Input.GetAxis("Axis6")> 0.5f)
			{
				if(dpad_pressed==false)
				{
					dpad = 2;dpad_pressed = true;
				}
			}
			else if(Input.GetKey(KeyCode.LeftArrow) || Input.GetAxis("Horizontal")<-0.5f || Input.GetAxis("Axis5")< -0.5f)
			{
				if(dpad_pressed==false)
				{
					dpad = 3;dpad_pressed = true;
				}
			}
			else if(Input.GetKey(KeyCode.RightArrow) || Input.GetAxis("Horizontal")> 0.5f || Input.GetAxis("Axis5")> 0.5f)
			{
				if(dpad_pressed==false)
				{
					dpad = 4;dpad_pressed = true;
				}
			}
			else if(Input.GetKey(KeyCode.JoystickButton0))
			{
				if(dpad_pressed==false)
				{
					dpad = 5;dpad_pressed = true;
				}
			}
			else if(Input.GetKey(KeyCode.JoystickButton1))
			{
				if(dpad_pressed==false)
				{
					dpad = 6;dpad_pressed = true;
				}
			}
			else
			{
				// Releasing every input clears the latch so the next press can act.
				dpad=0;dpad_pressed = false;
			}
		}
		
		
		//in-game control
		if(GameState==2 && CarCtrl[0].ControlType==2) 
		{
			if(dpad == 5){
				EnableHUD();
				if(CarCtrl[0].HUDenabled){
					DisableHUD();
					CarCtrl[0].HUDenabled = false;
				}
				else{
					EnableHUD();
					CarCtrl[0].HUDenabled = true;
				}
			}
			else if(dpad == 6){
				PauseGame();
			}
		}
		
		//result window
		else if(GameState==3) 
		{
			// Button 0 triggers the focused result button, using the same fade targets as the
			// mouse handler.
			if(dpad == 5 && focus_index == 0)
			{
				menu_sound.Play();
				fadeDir = -1;
				fadeAlpha = 0;
				fadeWaitLevel = 1;
			}
			else if(dpad == 5 && focus_index == 1){
				menu_sound.Play();
				fadeDir = -1;
				fadeAlpha = 0;
				fadeWaitLevel = 10;
			}
			else if(dpad == 5 && focus_index == 2){
				menu_sound.Play();
				fadeDir = -1;
				fadeAlpha = 0;
				fadeWaitLevel = 0;
			}

			// Left and right move focus within 0..2. The focused button grows by 10% (0.36 to
			// 0.396, 0.15 to 0.165) and blinks.
			if(dpad == 3){
				focus_index -- ;
				menu_sound.Play();}
				else if(dpad == 4){
				focus_index ++;
				menu_sound.Play();}
				
				if(focus_index<0) focus_index = 0;
				if(focus_index >2) focus_index = 2;
				
				if(focus_index == 0){
					result_butt[0].transform.localScale = new Vector3(0.396f,0.165f,1);
					result_butt[1].transform.localScale = new Vector3(0.36f,0.15f,1);
					result_butt[2].transform.localScale = new Vector3(0.36f,0.15f,1);
					result_butt[0].guiTexture.color = selectColor;
					result_butt[1].guiTexture.color = colorTransparent;
					result_butt[2].guiTexture.color = colorTransparent;
				}
				else if(focus_index == 1){
					result_butt[0].transform.localScale = new Vector3(0.36f,0.15f,1);
					result_butt[1].transform.localScale = new Vector3(0.396f,0.165f,1);
					result_butt[2].transform.localScale = new Vector3(0.36f,0.15f,1);
					result_butt[0].guiTexture.color = colorTransparent;
					result_butt[1].guiTexture.color = selectColor;
					result_butt[2].guiTexture.color = colorTransparent;
				}
				else if(focus_index == 2){
					result_butt[0].transform.localScale = new Vector3(0.36f,0.15f,1);
					result_butt[1].transform.localScale = new Vector3(0.36f,0.15f,1);
					result_butt[2].transform.localScale = new Vector3(0.396f,0.165f,1);
					result_butt[0].guiTexture.color = colorTransparent;
					result_butt[1].guiTexture.color = colorTransparent;
					result_butt[2].guiTexture.color = selectColor;
				}		
		}
			
		else if(GameState == 10)
		{
			// Button 1 resumes from anywhere in the pause menu. Up and down move focus, and button
			// 0 triggers the focused entry.
			if((dpad == 5 && focus_index == 0) || dpad == 6)
			{
				ResumeGame();
			}
			else if(dpad == 5 && focus_index == 1)
			{
				menu_sound.Play();
				fadeDir = -1;
				fadeAlpha = 0;
				fadeWaitLevel = 1;
			}
			else if(dpad == 5 && focus_index == 2)
			{
				menu_sound.Play();
				fadeDir = -1;
				fadeAlpha = 0;
				fadeWaitLevel = 0;
			}

			if(dpad == 1){
				focus_index -- ;
				menu_sound.Play();}
				else if(dpad == 2){
				focus_index ++;
				menu_sound.Play();}
				
				if(focus_index<0) focus_index = 0;
				if(focus_index >2) focus_index = 2;
				
				if(focus_index == 0){
					pause_butt[0].transform.localScale = new Vector3(0.396f,0.165f,1);
					pause_butt[1].transform.localScale = new Vector3(0.36f,0.15f,1);
					pause_butt[2].transform.localScale = new Vector3(0.36f,0.15f,1);
					pause_butt[0].guiTexture.color = selectColor;
					pause_butt[1].guiTexture.color = colorTransparent;
					pause_butt[2].guiTexture.color = colorTransparent;
				}
				else if(focus_index == 1){
					pause_butt[0].transform.localScale = new Vector3(0.36f,0.15f,1);
					pause_butt[1].transform.localScale = new Vector3(0.396f,0.165f,1);
					pause_butt[2].transform.localScale = new Vector3(0.36f,0.15f,1);
					pause_butt[0].guiTexture.color = colorTransparent;
					pause_butt[1].guiTexture.color = selectColor;
					pause_butt[2].guiTexture.color = colorTransparent;
				}
				else if(focus_index == 2){
					pause_butt[0].transform.localScale = new Vector3(0.36f,0.15f,1);
					pause_butt[1].transform.localScale = new Vector3(0.36f,0.15f,1);
					pause_butt[2].transform.localScale = new Vector3(0.396f,0.165f,1);
					pause_butt[0].guiTexture.color = colorTransparent;
					pause_butt[1].guiTexture.color = colorTransparent;
					pause_butt[2].guiTexture.color = selectColor;
				}		
			
		}

	}
 	
	//View Switchers
	public void SwitchCamera()
	{
		int i = 0;
		
		// In index mode each camera covers the path from its own index up to the next camera's.
		// When the next index is smaller, the range wraps past the end. With cameras at 100, 400
		// and 800 of 1000 points, a car at 50 falls in the last camera's range (800 and up, or
		// below 100).
		if(mytrack.TrackCams[0].AI_index != 0)
		{
			//Start Intro TrackCam(the first one) has problem when AI_index = 0; so we have to write a exceeption.
			for(i=0; i<mytrack.TrackCams.Length; i++)
			{
				if(mytrack.TrackCams[i].AI_index < mytrack.TrackCams[CircleIndex(i+1,mytrack.TrackCams.Length)].AI_index)
				{
					if(CarCtrl[0].AI_index>=mytrack.TrackCams[i].AI_index && CarCtrl[0].AI_index<mytrack.TrackCams[CircleIndex(i+1,mytrack.TrackCams.Length)].AI_index)
					{
						trackcam_i = i;
						break;
					}
				}
				else
				{
					if(CarCtrl[0].AI_index>=mytrack.TrackCams[i].AI_index || CarCtrl[0].AI_index<mytrack.TrackCams[CircleIndex(i+1,mytrack.TrackCams.Length)].AI_index)
					{
						trackcam_i = i;
						break;
					}
				}
			}
				// If no range matches, the previously chosen trackcam_i is reused.
				GameCamera.trackcam_i = trackcam_i;
				GameCamera.TrackCam = mytrack.TrackCams[trackcam_i];
		}
	 	else
		{
			// if your trackpoints does not match each cameras. swtich along with the distance between car and camera 
			for(i=0;i<mytrack.TrackCams.Length;i++)
			{
				if( ((mycar[0].transform.position - mytrack.TrackCams[i].trans.position).magnitude < mytrack.TrackCams[i].radius))
				{
						GameCamera.TrackCam = mytrack.TrackCams[i];
						trackcam_i = i;
						GameCamera.trackcam_i = i;
				}
			}
		}

	}
	
	//Sort number & position.
	public void SortPosition()
	{
		int i = 0;
		int j;
		int temp_i;
		bool temp_b;
		// Bubble sort on car indices, starting from identity order. Finished cars rank ahead of
		// unfinished ones; finished cars are ordered by lower TotalTime, and unfinished ones by
		// higher mileage.
		for(i=0; i<CarCount; i++) PosCar[i] = i;
		
		for(i=0;i<CarCount-1;i++)
		{
			for(j=0;j<CarCount-1-i;j++)
			{
				temp_b = false;
				
				if(CarCtrl[PosCar[j]].GameState==3 && CarCtrl[PosCar[j+1]].GameState==3)
				{
					if(CarCtrl[PosCar[j]].TotalTime > CarCtrl[PosCar[j+1]].TotalTime)
							temp_b = true;
				}
				else if(CarCtrl[PosCar[j]].GameState<3 && CarCtrl[PosCar[j+1]].GameState<3)
				{
					if(CarCtrl[PosCar[j]].mileage < CarCtrl[PosCar[j+1]].mileage)
						temp_b = true;
				}
				else if(CarCtrl[PosCar[j]].GameState<3 && CarCtrl[PosCar[j+1]].GameState==3)
				{
					temp_b = true;
				}
				
				if(temp_b)
				{
					temp_i=PosCar[j];PosCar[j]=PosCar[j+1];PosCar[j+1] = temp_i;
				}
			}
		}
		
		// Builds the inverse mapping, so PosCar [2, 0, 1] gives CarPos [2, 3, 1].
		for(i=0; i<CarCount; i++) CarPos[PosCar[i]] = i+1;
		
		
		// Neighbours wrap: the leader's car ahead is the last-placed car, and the last car's car
		// behind is the leader. car_ahead and car_behind hold rank slots, not car indices.
		for(i=0; i<CarCount; i++)
		{
			if(i==0)
			{
				CarCtrl[PosCar[i]].index_ahead = CarCtrl[PosCar[CarCount-1]].AI_index - CarCtrl[PosCar[i]].AI_index;
				CarCtrl[PosCar[i]].car_ahead = CarCount -1;
			}
			else
			{
				CarCtrl[PosCar[i]].index_ahead = CarCtrl[PosCar[i-1]].AI_index - CarCtrl[PosCar[i]].AI_index;
				CarCtrl[PosCar[i]].car_ahead = i-1;
			}
			
			// Gaps are made positive by adding AI_count once. With AI_count 1000, a car at 990
			// whose car ahead is at 10 gets -980 + 1000 = 20.
			if(CarCtrl[PosCar[i]].index_ahead<0) 
			CarCtrl[PosCar[i]].index_ahead = CarCtrl[PosCar[i]].index_ahead + AI_count;
			
			if(i==CarCount-1)
			{
				CarCtrl[PosCar[i]].index_behind = CarCtrl[PosCar[i]].AI_index - CarCtrl[PosCar[0]].AI_index;
				CarCtrl[PosCar[i]].car_behind = 0;
			}
			else
			{
				CarCtrl[PosCar[i]].index_behind = CarCtrl[PosCar[i]].AI_index - CarCtrl[PosCar[i+1]].AI_index;
				CarCtrl[PosCar[i]].car_behind = i+1;
			}
			
			if(CarCtrl[PosCar[i]].index_behind<0) 
			CarCtrl[PosCar[i]].index_behind = CarCtrl[PosCar[i]].index_behind + AI_count;
		}
		
	}
	
	//Display float to time string.
	public string DisplayTime(float ss_f)  
	{
		int ss1;
		int ss2;
		int total;
		// Splits seconds into minutes, seconds and hundredths, truncating each part. 75.678
		// becomes "01:15.67".
		ss1 = (int)(ss_f/60);
		ss_f = ss_f - ss1*60;
		ss2 = (int)ss_f;
		ss_f = ss_f - ss2;
		total = (int)(ss_f * 100);
		
		// Over 60 minutes the placeholder is returned instead.
		if(ss1>60)
			return "--:--:--";
		
		return string.Format("{0:D2}", ss1)+":"+string.Format("{0:D2}", ss2)+"."+string.Format("{0:D2}", total) ;
	}

	//Wrap index around count
	public int CircleIndex(int index, int count)
	{
		// Wraps only once, so results are correct for index from -count to 2 * count - 1. With
		// count 1000, 1002 gives 2 and -6 gives 994.
		if(index>count-1)
		return index-count;
		else if(index<0)
		return index+count;
		return index;
	}

	//Rebuild track and cars to play back the replay
	public void ResetReplay()
	{
		Destroy(mytrack.gameObject);
		// Rebuilds the track from the "Track ID" pref and places cars on the track's Grids
		// transforms rather than on path points.
		mytrack = Instantiate(Tracks[PlayerPrefs.GetInt("Track ID")],Vector3.zero, Quaternion.identity) as TrackControl;
		mytrack.transform.Rotate(Vector3.up * 180);

		for(int i=0; i<CarCount; i ++)
		{
			Destroy(mycar[i].gameObject);
			mycar[i] = Instantiate(Cars[CarChoose[i]], mytrack.Grids[i].position, mytrack.Grids[i].rotation) as Car;
			CarCtrl[i] = mycar[i].GetComponent(typeof(Controller)) as Controller;
			CarCtrl[i].AI_mesh = mytrack.AI_mesh;
			CarCtrl[i].ControlType = 1;
			CarCtrl[i].GUI_steering = GUI_steering;
			CarCtrl[i].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
			mycar[i].GCtrl = CarCtrl[i].GCtrl;
		}

		mycar[0].PlayerCar = true;
		GameCamera.target = mycar[0].transform;
		GameCamera.mycar = mycar[0];
		
		// The scene goes straight to the countdown with car 0 in playback and the frame index
		// reset.
		isReplay = PlayerPrefs.GetInt("Replay");

		CarCtrl[0].ControlType = 2;
		GameState = 1;
		GameStartTime = Time.fixedTime;
		replay_i = 0;
		
	}
	
	public void EnableHUD()
	{
		// Speed attack shows the attack plate and target; circuit shows the time plate and
		// position.
		if(game_type==0)
		{
			GUI_attackplate.enabled=true;
			GUI_target.enabled=true;
		}
		else if(game_type==1)
		{
			GUI_timeplate.enabled = true;
			GUI_pos.enabled = true;
		}		
		GUI_laps.enabled = true;
		GUI_last.enabled = true;
		GUI_best.enabled = true;
		GUI_time.enabled = true;
		GUI_map.enabled = true;
		
		GUI_kmh.enabled = true;
		GUI_kmhtext.enabled = true;
		
		// The player's map dot is always shown. Other cars' dots are shown only outside speed
		// attack, though every dot is positioned.
		GUI_dot[0].enabled = true;
		
		for(int i=0; i<CarCount; i++)
		{
			if(game_type!=0)GUI_dot[i].enabled = true;
			float temp = (mycar[i].transform.position.x-mytrack.MapOffset.x)/mytrack.MapScale;
			Vector3 MapDot = GUI_dot[i].transform.localPosition;
			MapDot.x = temp;
			GUI_dot[i].transform.localPosition = MapDot;
			temp = (mycar[i].transform.position.z-mytrack.MapOffset.y)/mytrack.MapScale;
			MapDot = GUI_dot[i].transform.localPosition;
			MapDot.y = temp;
			GUI_dot[i].transform.localPosition = MapDot;
		}
		
		(controls_pause.GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
		
		// On-screen controls appear only when recording and only if ControlHide is 0. Parts 2 and
		// 3 of the slider are shown even when the controls are hidden.
		if(isReplay==0)
			if(ControlMode==0)
			{
				if(ControlHide==0)
					ShowButts(controls_tilt, true);
			}
			else if(ControlMode==1)
			{
				if(ControlHide==0)
					ShowButts(controls_b1, true);
			}
			else if(ControlMode==2)
			{
				if(ControlHide==0)
					ShowButts(controls_b2, true);
			}
			else if(ControlMode==3)
			{
				if(ControlHide==0)
					ShowButts(controls_slider, true);
				(controls_slider[2].GetComponent(typeof(GUITexture))as GUITexture).enabled=true;
				(controls_slider[3].GetComponent(typeof(GUITexture))as GUITexture).enabled=true;
			}
	}
	
	public void DisableHUD()
	{
		// Hides every HUD element and control set whatever the game type or control mode.
		GUI_pos.enabled = false;
		GUI_laps.enabled = false;
		GUI_last.enabled = false;
		GUI_best.enabled = false;
		GUI_time.enabled = false;
		GUI_target.enabled=false;
		GUI_timeplate.enabled = false;
		GUI_attackplate.enabled = false;
		GUI_map.enabled = false;
		GUI_kmh.enabled = false;
		GUI_kmhtext.enabled = false;
		
		for(int i=0; i<CarCount; i++)
		{
			GUI_dot[i].enabled = false;
		}
		
		(controls_pause.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		
			ShowButts(controls_tilt, false);
			ShowButts(controls_b1, false);
			ShowButts(controls_b2, false);
			ShowButts(controls_slider, false);
			ShowButts(controls_wheel, false);
			guis.Show = false;
	}
	
	
	public Rect ButtRect(Transform butt)
	{
		Rect newrect = new Rect();
		
		// Builds a pixel rectangle centred on the button's viewport position, with origin at the
		// bottom left like Input.mousePosition. The localEulerAngles x and y act as extra width
		// and height factors. At 1000x800 with position (0.5, 0.3), scale (0.36, 0.15) and angles
		// (1, 1), the rectangle is (320, 180, 360, 120).
		newrect.Set(Screen.width*(butt.localPosition.x-0.5f*butt.localScale.x*butt.localEulerAngles.x),
			Screen.height*(butt.localPosition.y-0.5f*butt.localScale.y*butt.localEulerAngles.y),
			Screen.width*butt.localScale.x*butt.localEulerAngles.x,
			Screen.height*butt.localScale.y*butt.localEulerAngles.y
		);
		
		return newrect;
	}
	
	public void ShowButts(Transform[] butt_arr, bool show)
	{
		GUITexture guitex = null;
		GUIText guitext = null;
				
		// Toggles whichever GUITexture and GUIText each button has; missing components are
		// skipped.
		foreach(Transform butt in butt_arr)
		{
			guitex = butt.GetComponent(typeof(GUITexture)) as GUITexture;
			if(guitex != null)
				guitex.enabled = show;
			
			guitext = butt.GetComponent(typeof(GUIText)) as GUIText;
			if(guitext != null)
				guitext.enabled = show;
		}	
	}
	
	public void GetLevel()
	{

		// Missing keys read as 0. CarCount must be 4 or less to fit the arrays.
		game_type = PlayerPrefs.GetInt("Game Type");
		track_id = PlayerPrefs.GetInt("Track ID");
		GameLaps = PlayerPrefs.GetInt("Game Laps");
		CarCount = PlayerPrefs.GetInt("Car Count");
		
		for(int i=0; i<CarCount; i++)
		{
			CarChoose[i]=PlayerPrefs.GetInt("Car ID"+i.ToString());
			car_speed[i]=PlayerPrefs.GetFloat("Car Speed"+i.ToString());
			car_grid[i]=PlayerPrefs.GetInt("Car Grid"+i.ToString());
		}
		
		attack_time = PlayerPrefs.GetFloat("Attack Time");
		
	}
	
	public void LoadOptions()
	{
		// Each option is only replaced when its key exists, so the field defaults stay otherwise.
		if(PlayerPrefs.HasKey("Control Mode"))
			ControlMode = PlayerPrefs.GetInt("Control Mode");
		
		if(PlayerPrefs.HasKey("ControlAuto"))
			ControlAuto = PlayerPrefs.GetInt("ControlAuto");
		
		if(PlayerPrefs.HasKey("ControlHide"))
			ControlHide = PlayerPrefs.GetInt("ControlHide");
		
		if(PlayerPrefs.HasKey("Camera Mode"))
			CameraMode = PlayerPrefs.GetInt("Camera Mode");
		
		if(PlayerPrefs.HasKey("volume_sfx"))
			volume_sfx = PlayerPrefs.GetFloat("volume_sfx");
		
		if(PlayerPrefs.HasKey("volume_music"))
			volume_music = PlayerPrefs.GetFloat("volume_music");
		
		if(PlayerPrefs.HasKey("IGM"))
			IGM = PlayerPrefs.GetInt("IGM");
		
		if(PlayerPrefs.HasKey("RPM"))
			RPM = PlayerPrefs.GetInt("RPM");
		
		if(PlayerPrefs.HasKey("screenshot"))
			screenshot = PlayerPrefs.GetInt("screenshot");
		
			
	}
	  
	public void InitCardboard()
	{
		game_type = 0;
		track_id = 0;
		GameLaps = 2;
		CarCount = 1;
		
		CarChoose[0] = 0;
		car_speed[0] = 0.8f;
		car_grid[0] = -6;
		
		// The second car's values are only used if CarCount is raised above the 1 set here.
		CarChoose[1] = 1;
		car_speed[1] = 0.85f;
		car_grid[1] = -3;
		
		attack_time = 100;
		
		ControlMode = 0;
		ControlAuto = 0;
		ControlHide = 1;
		CameraMode = 0;
		volume_sfx = 0.9f;
		volume_music = 0.9f;
		IGM = 0;
		RPM = 1;
		screenshot = 0;
	}
	
	//Load Replay from file system
	public void LoadReplay()
	{
		int i = 0;

		string filePath = Application.persistentDataPath + "/Replay.dat" ;
			FileStream filestream = new FileStream(filePath, FileMode.Open,FileAccess.Read);
			BinaryReader Replay_reader = new BinaryReader(filestream);
			
			// Reads fields in exactly the order SaveReplay writes them: four ints, then an int,
			// float and int per car, then attack_time and the frame count. total_i must not exceed
			// ReplayMax.
			game_type = Replay_reader.ReadInt32();
			track_id = Replay_reader.ReadInt32();
			GameLaps = Replay_reader.ReadInt32();
			CarCount = Replay_reader.ReadInt32();
			for(i=0; i<CarCount; i++)
			{
				CarChoose[i] = Replay_reader.ReadInt32();
				car_speed[i] = Replay_reader.ReadSingle();
				car_grid[i] = Replay_reader.ReadInt32();
			}
			attack_time = Replay_reader.ReadSingle();
			
			total_i = Replay_reader.ReadInt32();
			for(i=0; i<total_i; i++)
			{
				// Each frame is two floats and three bools, 11 bytes with BinaryReader's one-byte
				// booleans.
				replay[i] = new CarControl();
				replay[i].steer = Replay_reader.ReadSingle();
				replay[i].throttle = Replay_reader.ReadSingle();
				replay[i].handbrake = Replay_reader.ReadBoolean();
				replay[i].stop = Replay_reader.ReadBoolean();
				replay[i].reset = Replay_reader.ReadBoolean();
			}
			
			Replay_reader.Close();
			filestream.Close();
	}
	
	//Save Replay to file system
	public void SaveReplay()
	{
		int i=0;

		string filePath = Application.persistentDataPath + "/Replay.dat" ;
		FileStream filestream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		BinaryWriter Replay_writer = new BinaryWriter(filestream);
		
		// Header layout must stay in step with LoadReplay: game_type, track_id, GameLaps and
		// CarCount, then per car its model, speed factor and grid, then attack_time and the frame
		// count.
		Replay_writer.Write(game_type);
		Replay_writer.Write(track_id);
		Replay_writer.Write(GameLaps);
		Replay_writer.Write(CarCount);
		for(i=0; i<CarCount; i++)
		{
			Replay_writer.Write(CarChoose[i]);
			Replay_writer.Write(car_speed[i]);
			Replay_writer.Write(car_grid[i]);
		}
		Replay_writer.Write(attack_time);
		Replay_writer.Write(total_i);
		
		
		
		// Only frames up to total_i are written. They were fixed at the finish, so any frames
		// recorded after it are left out.
		for(i=0; i<total_i; i++)
		{
		Replay_writer.Write(replay[i].steer);
		Replay_writer.Write(replay[i].throttle);
		Replay_writer.Write(replay[i].handbrake);
		Replay_writer.Write(replay[i].stop);
		Replay_writer.Write(replay[i].reset);
		}
		
		Replay_writer.Close();
		filestream.Close();
		
	}
	
	//Engine to pause or resume the game
	public void PauseGame()
	{


		// The latch keeps the button that opened the pause menu from choosing an entry, and focus
		// starts on Resume.
		dpad_pressed = true;
		focus_index = 0;
		menu_sound.Play();
		ShowButts(pause_butt,true);
		GameState = 10;
		// A time scale of 0 stops FixedUpdate, freezing the state machine and replay recording,
		// while OnGUI keeps handling the menu.
		Time.timeScale = 0;
	}
	
	public void ResumeGame()
	{
		menu_sound.Play();
		Time.timeScale = 1;
		ShowButts(pause_butt,false);
		// Always returns to racing state, since pause is only entered from it.
		GameState = 2;
	}
	
public Vector3 AICenter(int index)
	{
		Vector3 v = new Vector3();
		Vector3 mesh = new Vector3();
		
		// Converts a path vertex by negating x and swapping y and z, so mesh point (3, 4, 5)
		// becomes (-3, 5, 4).
		mesh = mytrack.AI_mesh.vertices[index];
		
		v.x = -mesh.x;
		v.y = mesh.z;
		v.z = mesh.y;
		
		return v;
	}
	
	public Vector3 AIFront(int index)
	{
		Vector3 v = new Vector3();
		
		// Unit direction toward the next path point, with the last point wrapping to the first.
		v = AICenter(CircleIndex(index+1,AI_count))-AICenter(index);
		v.Normalize();
		
		return v;

	}

	public Car InstantiateCar(int CarChoose, int index)
	{
		// The car spawns 0.75 units above the path point, facing along the path.
		Vector3 v = AICenter(index) + Vector3.up*0.75f;
		Quaternion q = Quaternion.LookRotation(AIFront(index),Vector3.up);
		return Instantiate(Cars[CarChoose],v,q) as Car;
	}
		
	public void CreateCar(int index, int CarChoose, int ai_index)
	{
		// Follows the same setup as Awake's loop, except that the car starts at lap 0, already in
		// race state, and SpeedMultiply is not set.
		mycar[index] = InstantiateCar(CarChoose, ai_index);
		mycar[index].TopSpeed *= car_speed[index];
		mycar[index].Acceleration *= car_speed[index];
		mycar[index].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
		mycar[index].PlayerCar = false;
		CarCtrl[index] = mycar[index].GetComponent(typeof(Controller)) as Controller;
		CarCtrl[index].AI_mesh = mytrack.AI_mesh;
		CarCtrl[index].ControlType = 1;
		CarCtrl[index].GUI_steering = GUI_steering;
		CarCtrl[index].AI_speed = car_speed[index];
		CarCtrl[index].laps = 0;
		CarCtrl[index].AI_index = ai_index;
		CarCtrl[index].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
		CarCtrl[index].GameState = 2;
		if(mycar[index].carbody!=null && mytrack.Lightmap!=null)
			{
				Material m = mycar[index].carbody.renderer.material;
				
				if(m!=null)
				{
		  			m.SetTexture("_lightmap",mytrack.Lightmap);
					m.SetVector("_pos2uv",mytrack.Pos2UV);
				}
			}
	}
	
	
}
