/*
 * Drives one car each physics tick from touch, tilt, keyboard or gamepad input, from a
 * path-following AI, or from recorded replay values, and tracks the car's progress around a closed
 * path stored as vertex pairs in AI_mesh. FixedUpdate first moves AI_index one vertex toward the
 * car, counting laps and lap times when it wraps past vertex 0. It then picks a control routine
 * from ControlType, GameState and ControlMode. The control routines write steer, throttle,
 * handbrake and stop into Car, and for ControlType 0 these are copied into replayDelta, which
 * ReplayControl feeds back into Car when ControlType is 2. The path helpers AICenter, AIFront,
 * AIRight and AIDistance are shared by the AI, lap timing, the wrong-way check and ResetCar.
 */
using UnityEngine;

public class Controller : MonoBehaviour {

	public Transform GUI_steering;
	/// <summary>
	/// Per-tick input record: filled from Car after ControlType 0 control and read back by
	/// ReplayControl when ControlType is 2.
	/// </summary>
	public CarControl replayDelta;
	public GameControl GCtrl;
	public Mesh AI_mesh;
	public bool Enabled=true;
	public Car Car;
	/// <summary>
	/// FixedUpdate treats 0 as input-driven, 1 as AI and 2 as replay; reaching GameState 3 switches
	/// it to 1.
	/// </summary>
	public int ControlType=1;
	/// <summary>
	/// FixedUpdate stops the car below 2, runs input or AI at 2, hands the car to the AI at 3 and
	/// stops it for any other value.
	/// </summary>
	public int GameState;
	/// <summary>
	/// 0 measures from the path point itself; 1 and -1 shift the reference one unit along the
	/// path's right vector in AIDistance; any other value makes AIDistance return 0.
	/// </summary>
	public int AI_Instruct;
	/// <summary>
	/// Bindings read by GetGamepadControl: positive values are KeyCode numbers and negative values
	/// select an axis direction; Start overwrites all of them from PlayerPrefs.
	/// </summary>
	private int Control_steerL=(int)KeyCode.LeftArrow;
	private int Control_steerR=(int)KeyCode.RightArrow;
	private int Control_acc=(int)KeyCode.JoystickButton0;
	private int Control_brake=(int)KeyCode.JoystickButton1;
	private int Control_camera=(int)KeyCode.JoystickButton3;
	private int Control_reset=(int)KeyCode.JoystickButton2;
	private int Control_pause=(int)KeyCode.Return;
	private float Control_tiltSen=0.5f;
	/// <summary>
	/// Resting value of seven joystick axes, filled by GetInit and subtracted in GetGamepadControl;
	/// all zero until GetInit is called.
	/// </summary>
	private float[] axis_init;
	private float throttle;
	private float steer;
	private bool handbrake;
	private bool stop;
	private bool reset;
	private Vector3 direction;
	private Vector2 dir2d;
	/// <summary>
	/// Screen square of the steering wheel; WheelControl measures touch and mouse positions from
	/// its centre.
	/// </summary>
	private Rect rect;
	private Vector2 size;
	private int AI_count;
	public float AI_speed;
	public int AI_index;
	public float AI_adj0=0.25f;
	public float AI_adj1=0.5f;
	public float AI_adj2=1;
	public float AI_adj_new=1;
	public float AI_turn_factor=1.1f;
	/// <summary>
	/// Set every tick from IndexDistance, so it grows by 10 per vertex passed plus the car's offset
	/// along the current segment.
	/// </summary>
	public float mileage;
	public int index_ahead;
	public int index_behind;
	public int car_ahead;
	public int car_behind;
	public int laps;
	public float LapStartTime;
	public float TotalTime;
	public float BestTime;
	public float LastTime;
	public int Player_laps;
	/// <summary>
	/// Cleared when the car backs over the lap line, so the next forward crossing records no lap
	/// time.
	/// </summary>
	public bool lap_valid;
	private Vector3 center;
	private float sqrdistance;
	public int ControlMode;
	public int ControlAuto;
	public bool HUDenabled;
	/// <summary>
	/// Latch shared by ReplayControl and Switch_Camera so a touch acts once when it begins, not on
	/// every tick while held.
	/// </summary>
	private bool Touched;
	private bool CamKey;
	private bool ResetKey;
	private bool PauseKey;
	/// <summary>
	/// Limit for AI_Control's stuck timer, which adds 0.03333 per tick while the car is slow or
	/// airborne.
	/// </summary>
	private float resetTime=5f;
	private float resetTimer;
	public float speedf;

	public void Awake(){
		// One slot per axis sampled in GetInit; GetGamepadControl indexes 0 to 6.
		axis_init=new float[7]; 
	}
	public void Start(){
		// PlayerPrefs returns 0 for a key that was never saved, so in that case these lines
		// replace the field defaults with 0; they run before the Enabled check, so a disabled
		// controller still loads its settings.
		ControlMode=PlayerPrefs.GetInt("Control Mode");
		ControlAuto=PlayerPrefs.GetInt("ControlAuto");
		Control_steerL=PlayerPrefs.GetInt("Control_steerL");
		Control_steerR=PlayerPrefs.GetInt("Control_steerR");
		Control_acc=PlayerPrefs.GetInt("Control_acc");
		Control_brake=PlayerPrefs.GetInt("Control_brake");
		Control_camera=PlayerPrefs.GetInt("Control_camera");
		Control_reset=PlayerPrefs.GetInt("Control_reset");
		Control_pause=PlayerPrefs.GetInt("Control_pause");
		Control_tiltSen=PlayerPrefs.GetFloat("Control_tiltSen");
		if(!Enabled)
			return;
		dir2d=new Vector2(0,1);
		direction=new Vector3(0,0,1);
		// The wheel area is square, each side a quarter of the screen width.
		size.x=Screen.width*0.25f;
		size.y=Screen.width*0.25f;
		// For ControlType 0 the on-screen wheel starts turned to the car's heading: the arcsine of
		// the heading's x component, scaled by 57.32484, is stored in GUI_steering's local z.
		if(ControlType==0){
			dir2d.x=transform.forward.x;
			dir2d.y=transform.forward.z;
			dir2d.Normalize();
			float z=57.32484f*Mathf.Asin(Vector2.Dot(Vector2.right,dir2d));
			Vector3 pos=GUI_steering.localPosition;
			pos.z=z;
			GUI_steering.localPosition=pos;
			// Arcsine covers only half a turn, so a heading pointing toward -z is mirrored to 180
			// minus the angle, for example 30 becomes 150.
			if(dir2d.y<0){
				float z1=GUI_steering.localPosition.z+2*(90-GUI_steering.localPosition.z);
				pos=GUI_steering.localPosition;
				pos.z=z1;
				GUI_steering.localPosition=pos;
			}
		}
		// GUI_steering's local x and y are read as screen fractions, with y flipped as 1 - y, and
		// the square is centred on that point.
		rect=new Rect(Screen.width*GUI_steering.localPosition.x-size.x*0.5f,Screen.height*(1-GUI_steering.localPosition.y)-size.y*0.5f,size.x,size.y);
		AI_count=AI_mesh.vertexCount/2;
		Player_laps=0;
		// -1 marks that no lap clock has started yet.
		LapStartTime=-1;
	}
	public void Update () {
		// A Cardboard trigger on the player car clears the camera preset flags, then either turns
		// replay off or cycles CameraMode through 0, 1 and 2, turning replay on when the cycle
		// lands on 0.
		if(Cardboard.SDK.CardboardTriggered && Car.PlayerCar){
			GCtrl.GameCamera.FPCamSet=false;
			GCtrl.GameCamera.ThirdSet=false;
			GCtrl.GameCamera.InGameSet=false;
			if(GCtrl.GameCamera.IsReplay){
				GCtrl.GameCamera.IsReplay=false;
			}
			else{
				GCtrl.GameCamera.CameraMode=CircleIndex(GCtrl.GameCamera.CameraMode+1,3);
				if(GCtrl.GameCamera.CameraMode==0){
					GCtrl.GameCamera.IsReplay=true;
				}
			}
		}
	}
	public void FixedUpdate () {
		if(!Enabled)
			return;
		// Crossing-time correction; nonzero only on the tick that wraps onto vertex 0.
		float a=0;
		// Moves at most one vertex per tick: forward if the next vertex is nearer than the current
		// one, otherwise backward if the previous one is nearer.
		if(SqrDistance(AI_index)>SqrDistance(CircleIndex(AI_index+1,AI_count))){
			AI_index=CircleIndex(AI_index+1,AI_count);
			// Wrapping forward onto vertex 0 counts as crossing the lap line; this adds a lap,
			// starts a new lap clock and marks the lap as valid.
			if(AI_index==0){
				laps=laps+1;
				// LaptimeAdjust estimates how long ago the car passed the midpoint of the segment
				// before vertex 0; clamped to 0..0.033, it is subtracted from LastTime here and
				// from TotalTime on a finishing tick.
				a=Mathf.Clamp(LaptimeAdjust(AI_index),0.0f,0.033f);
				if(lap_valid && GameState==2){
					LastTime=Time.fixedTime-LapStartTime-a;
					// BestTime 0 means no lap has been recorded yet.
					if(BestTime==0 || BestTime>LastTime){
						BestTime=LastTime;
					}
				}
				// Restarted on every forward crossing, even after an invalid lap, so the next lap
				// is timed from here.
				LapStartTime=Time.fixedTime;
				lap_valid=true;
			}
		}
		else if(SqrDistance(AI_index)>SqrDistance(CircleIndex(AI_index-1,AI_count))){
			AI_index=CircleIndex(AI_index-1,AI_count);
			// Stepping back from vertex 0 onto the last vertex undoes a lap and invalidates the
			// next lap time.
			if(AI_index==AI_count-1){
				laps=laps-1;
				lap_valid=false;
			}
			// Laps stay at -1 or above, which keeps the (laps+2) term in IndexDistance positive.
			if(laps<-1)
				laps=-1;
		}
		mileage=IndexDistance(AI_index);
		if(GameState==2){
			// Player_laps keeps the highest lap count reached, so backing over the line does not
			// lower it.
			if(laps>Player_laps){
				Player_laps=laps;
			}
			// Finishing switches to state 3; TotalTime uses the same crossing correction a as the
			// lap time.
			if(laps==GCtrl.GameLaps){
				GameState=3;
				TotalTime=Time.fixedTime-GCtrl.GameStartTime-a;
			}
		}
		if(ControlType==2)
			ReplayControl();
		else{
			if(GameState<2){
				Stop_Control();
			}else if(GameState==2){
				// ControlMode picks the input scheme: 6 fixed pad buttons, 4 rebindable gamepad, 3
				// slider, 2 and 1 touch buttons, 0 tilt; any other value leaves Car's inputs
				// unchanged this tick.
				if(ControlType==0){
					Switch_Camera();
					if(ControlMode==6)
						AmazonControl();
						else if(ControlMode==4)
						GamepadControl();
						else if(ControlMode==3)
						SliderControl();
						else if(ControlMode==2)
						ButtonControl2();
						else if(ControlMode==1)
						ButtonControl1();
						else if(ControlMode==0)
						TiltControl();
						GCtrl.IsWrongway=IsWrongway(AI_index,0);
				}else if(ControlType==1)
					AI_Control();
			}else if(GameState==3){
				// After the finish the car keeps driving under the AI, and with ControlType now 1
				// the replay copy below is skipped.
				ControlType=1;
				AI_Control();
			}else
				Stop_Control();
			// Runs after the control routine, so the record holds this tick's final inputs,
			// including Car.reset.
			if(ControlType==0){
				replayDelta.steer=Car.steer;
				replayDelta.throttle=Car.throttle;
				replayDelta.handbrake=Car.handbrake;
				replayDelta.stop=Car.stop;
				replayDelta.reset=Car.reset;
			}
		}
	}
	public void OnGUI () {
		// The outer if has no braces, so its body is only the inner if/else; the latch release at
		// the end runs for every ControlType.
		if(ControlType==0 || ControlType==2)
			if(GCtrl.GameState==2){
				// PauseKey latches so a held key pauses once; in GCtrl state 10 the same key calls
				// ResumeGame instead.
				if(!PauseKey&&isPauseKey()){
					PauseKey=true;
					GCtrl.PauseGame();
				}
			}else{
				if(GCtrl.GameState==10 && !PauseKey&&isPauseKey()){
					PauseKey=true;
					GCtrl.ResumeGame();
				}
			}
		if(!isPauseKey())
			PauseKey=false;
	}
	public bool isPauseKey () {
		// Escape works in every mode, the bound gamepad pause only in mode 4 and the Menu key only
		// in mode 6; a touch inside the controls_pause button works in any mode.
		if(Input.GetKey(KeyCode.Escape))
			return true;
		else if(ControlMode==4 && GetGamepadControl(Control_pause))
			return true;
		else if(ControlMode==6 && Input.GetKey(KeyCode.Menu))
			return true;
		else 
			for (int j=0;j<Input.touchCount;j++){
				// The rectangle is rebuilt per touch from the button's current transform.
				Rect rect_pause=ButtRect(GCtrl.controls_pause);
					if(rect_pause.Contains(Input.GetTouch(j).position))
						return true;
			}
		return false;
	}
	public void ReplayControl () {
		// Applies the recorded inputs unchanged; a recorded reset also starts the screen fade and
		// puts the car back on the path at its current vertex.
		Car.steer=replayDelta.steer;
		Car.throttle=replayDelta.throttle;
		Car.handbrake=replayDelta.handbrake;
		Car.stop=replayDelta.stop;
		Car.reset=replayDelta.reset;
		if(replayDelta.reset){
			GCtrl.fadeDir=1;
			GCtrl.fadeAlpha=1.2f;
			ResetCar(AI_index);
		}
		// In replay a new touch toggles the HUD, and Touched blocks another toggle until all
		// fingers lift.
		if(Input.touchCount>0 && !Touched){
			if(HUDenabled){
				Car.GCtrl.DisableHUD();
				HUDenabled=false;
			}else{
				Car.GCtrl.EnableHUD();
				HUDenabled=true;
			}
			Touched=true;
		}else if(Input.touchCount==0 && Touched){
			Touched=false;			
		}
	}
	public void WheelControl () {
		// Throttle and handbrake are cleared on each call and set again only by touches held this
		// tick.
		handbrake=false;
		throttle=0f;
		if(Input.touchCount>0){
			int zone=0;
			// Left-half touches steer, and their offsets from the wheel centre are averaged:
			// touches 100 px right and 50 px left of centre give 25 px right. With no left-half
			// touch dir2d keeps its previous direction.
			for (int j=0;j<Input.touchCount;j++){
				if(Input.GetTouch(j).position.x<Screen.width/2){
					if(zone==0)
						dir2d=Vector2.zero;
					zone++;
					dir2d=dir2d+Input.GetTouch(j).position-rect.center;
				}else{
					Rect rect_wheel_a=ButtRect(GCtrl.controls_wheel[0]);
					if(rect_wheel_a.Contains(Input.GetTouch(j).position))
						throttle=1;
					else{
						Rect rect_wheel_b=ButtRect(GCtrl.controls_wheel[1]);
						if(rect_wheel_b.Contains(Input.GetTouch(j).position))
							handbrake=true;
					}
				}
			}
			if(zone>0)
				dir2d/=zone;
		}
		if(ControlAuto!=0)
			throttle=1;
		// On Windows the mouse position replaces any touch steering and Fire1 drives the
		// handbrake.
		if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor){
			dir2d=(Vector2)(Input.mousePosition-(Vector3)rect.center);
			handbrake=Input.GetButton("Fire1");
		}
		dir2d.Normalize();
		direction.x=dir2d.x;
		direction.z=dir2d.y;
		direction.y=0;
		direction.Normalize();
		// Same wheel-angle mapping and mirroring as in Start.
		float z=57.32484f*Mathf.Asin(Vector2.Dot(Vector2.right,dir2d));
		Vector3 pos=GUI_steering.localPosition;
		pos.z=z;
		GUI_steering.localPosition=pos;
		if(dir2d.y<0){
			float z1=GUI_steering.localPosition.z+2*(90-GUI_steering.localPosition.z);
			pos=GUI_steering.localPosition;
			pos.z=z1;
			GUI_steering.localPosition=pos;
		}
		// The target is the arcsine of how far the screen direction, mapped to world x and z,
		// points along the car's right vector, scaled and clamped to plus or minus maxsteer; steer
		// then moves halfway toward it each call, so 0 toward 20 gives 10, then 15.
		float x=Mathf.Clamp(57.32484f*Mathf.Asin(Vector3.Dot(transform.right,direction)),-Car.maxsteer,Car.maxsteer);
		float steerpower=0.5f*(x-steer);
		steer = steer+steerpower;
		Car.steer = steer;
		Car.throttle = throttle;
		Car.handbrake = handbrake;
		Car.stop = false;
	}
	public void TiltControl () {
		float butt_alpha=0.0f;
		// On Windows the Vertical axis sets throttle, and pulling it below -0.1 brakes with the
		// handbrake instead; steer moves 90% of the way to the Horizontal axis per tick.
		if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1"))
				throttle=1f;
				else
				throttle=0f;
			throttle=Input.GetAxis("Vertical");
			if(throttle<-0.1f){
				throttle=0;
				handbrake=true;
			}else
				handbrake=false;
			steer = steer+0.9f*(Input.GetAxis("Horizontal")-steer);
			// Fire3 resets the car onto the path at its current vertex with a screen fade.
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1;
				GCtrl.fadeAlpha=1.2f;
				ResetCar(AI_index);
			}
		}else{
			// Sensitivity scales the accelerometer x: with Control_tiltSen 0.5 the factor is 2, so
			// a tilt of 0.3 targets 0.6, and steer moves 30% of the way there per tick.
			steer = steer+0.3f*(Mathf.Clamp((Control_tiltSen*2.0f+1.0f)*Input.acceleration.x,-1.0f,1.0f)-steer);
			throttle=0f;
			handbrake=false;
			// Each touch is tested against the accelerator, then the brake button; a press sets
			// that button's alpha to 0.5.
			for (int j=0;j<Input.touchCount;j++){
				Rect rect_tilt_a=ButtRect(GCtrl.controls_tilt[0]);
				if(rect_tilt_a.Contains(Input.GetTouch(j).position)){
					throttle=1f;
					GCtrl.controls_tilt[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
				}else{
					Rect rect_tilt_b=ButtRect(GCtrl.controls_tilt[1]);
					if(rect_tilt_b.Contains(Input.GetTouch(j).position)){
						handbrake=true;	
						GCtrl.controls_tilt[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
					}
				}
			}
		}
		// An unpressed button fades by 0.04 alpha per call down to 0.1, so a released button goes
		// from 0.5 to 0.1 in 10 calls.
		if(throttle==0){
			butt_alpha=GCtrl.controls_tilt[0].guiTexture.color.a;
			butt_alpha-=0.04f;
			if(butt_alpha<0.1f)
				butt_alpha=0.1f;
			GCtrl.controls_tilt[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
		}
		if(!handbrake){
			butt_alpha=GCtrl.controls_tilt[1].guiTexture.color.a;
			butt_alpha-=0.04f;
			if(butt_alpha<0.1f)
				butt_alpha=0.1f;
			GCtrl.controls_tilt[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
		}
		if(ControlAuto!=0)
			throttle=1;
		Car.throttle=throttle;
		// steer is a fraction that Car.maxsteer scales into the car's steering value.
		Car.steer=steer*Car.maxsteer;
		Car.handbrake=handbrake;
		Car.stop=false;
		
	}
	public void ButtonControl1 () {
		float butt_alpha=0.0f;
		if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1"))
				throttle=1f;
				else
				throttle=0f;
			// On Windows Fire1 is throttle, Fire2 is handbrake, and steer moves 10% toward the
			// Horizontal axis per tick.
			steer = steer+0.1f*(Input.GetAxis("Horizontal")-steer);
			handbrake=Input.GetButton("Fire2");
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1;
				GCtrl.fadeAlpha=1.2f;
				ResetCar(AI_index);
			}
		}else{
			bool steer_ok=false;
			bool left_ok=false;
			bool right_ok=false;
			handbrake=false;
			throttle=0f;
			// Each touch matches at most one button, tested in the order 3, 2, 1, 0: 3 steers
			// positive, 2 steers negative, and both 1 and 0 apply the handbrake.
			for (int j=0;j<Input.touchCount;j++){
				Rect rect_left_c=ButtRect(GCtrl.controls_b1[3]);
				if(rect_left_c.Contains(Input.GetTouch(j).position)){
					steer_ok=true;
					right_ok=true;
					// Held steering speeds up: each tick adds 0.05 plus 6% of the current
					// magnitude, so from 0 it goes 0.05, 0.103, then about 0.159.
					steer = steer+0.05f+Mathf.Abs(steer)*0.06f;
					GCtrl.controls_b1[3].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
				}else{
					Rect rect_left_b=ButtRect(GCtrl.controls_b1[2]);
					if(rect_left_b.Contains(Input.GetTouch(j).position)){
						steer_ok=true;
						left_ok=true;
						steer = steer-0.05f-Mathf.Abs(steer)*0.06f;
						GCtrl.controls_b1[2].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
					}else{
						Rect rect_left_a=ButtRect(GCtrl.controls_b1[1]);
						if(rect_left_a.Contains(Input.GetTouch(j).position)){
							handbrake=true;
							GCtrl.controls_b1[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
						}else{
							Rect rect_left_d=ButtRect(GCtrl.controls_b1[0]);
							if(rect_left_d.Contains(Input.GetTouch(j).position)){
								handbrake=true;
								GCtrl.controls_b1[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
							}
						}
					}
				}
			}
			if(!left_ok){
				butt_alpha=GCtrl.controls_b1[2].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b1[2].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(!right_ok){
				butt_alpha=GCtrl.controls_b1[3].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b1[3].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(!handbrake){
				butt_alpha=GCtrl.controls_b1[0].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b1[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
				butt_alpha=GCtrl.controls_b1[1].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b1[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			// Touch play in this scheme always gets full throttle, whatever ControlAuto holds.
			throttle=1f;
			// With no steering touch, steer decays by 10% per tick, so 0.5 becomes 0.45, then
			// 0.405.
			if(!steer_ok)
				steer*=0.9f;
		}
		// The clamp after both branches keeps steer in -1..1 before it is scaled.
		steer=Mathf.Clamp(steer, -1, 1);
		Car.throttle=throttle;
		Car.steer=steer*Car.maxsteer;
		Car.handbrake=handbrake;
		Car.stop=false;
	}
	public void ButtonControl2 () {
		float butt_alpha=0.0f;
		if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1"))
				throttle=1f;
				else
				throttle=0f;
			steer = steer+0.1f*(Input.GetAxis("Horizontal")-steer);
			handbrake=Input.GetButton("Fire2");
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1;
				GCtrl.fadeAlpha=1.2f;
				ResetCar(AI_index);
			}
		}else{
			bool steer_ok=false;
			bool left_ok=false;
			bool right_ok=false;
			handbrake=false;
			throttle=0f;
			// Same button order as ButtonControl1, but button 0 is the accelerator, so throttle
			// follows touch unless ControlAuto is nonzero.
			for (int j=0;j<Input.touchCount;j++){
				Rect rect_left_c=ButtRect(GCtrl.controls_b2[3]);
				if(rect_left_c.Contains(Input.GetTouch(j).position)){
					steer_ok=true;
					right_ok=true;
					steer = steer+0.05f+Mathf.Abs(steer)*0.06f;
					GCtrl.controls_b2[3].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
				}else{
					Rect rect_left_b=ButtRect(GCtrl.controls_b2[2]);
					if(rect_left_b.Contains(Input.GetTouch(j).position)){
						steer_ok=true;
						left_ok=true;
						steer = steer-0.05f-Mathf.Abs(steer)*0.06f;
						GCtrl.controls_b2[2].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
					}else{
						Rect rect_left_a=ButtRect(GCtrl.controls_b2[1]);
						if(rect_left_a.Contains(Input.GetTouch(j).position)){
							handbrake=true;
							GCtrl.controls_b2[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
						}else{
							Rect rect_left_d=ButtRect(GCtrl.controls_b2[0]);
							if(rect_left_d.Contains(Input.GetTouch(j).position)){
								throttle=1f;
								GCtrl.controls_b2[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
							}
						}
					}
				}
			}
			if(throttle==0){
				butt_alpha=GCtrl.controls_b2[0].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b2[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(!handbrake){
				butt_alpha=GCtrl.controls_b2[1].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b2[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(!left_ok){
				butt_alpha=GCtrl.controls_b2[2].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b2[2].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(!right_ok){
				butt_alpha=GCtrl.controls_b2[3].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_b2[3].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(ControlAuto!=0)
				throttle=1;
			if(!steer_ok)
				steer*=0.9f;
		}
		steer=Mathf.Clamp(steer, -1, 1);
		Car.throttle=throttle;
		Car.steer=steer*Car.maxsteer;
		Car.handbrake=handbrake;
		Car.stop=false;
	}
	public void SliderControl () {
		float butt_alpha=0.0f;
		if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1"))
				throttle=1f;
				else
				throttle=0f;
			steer = steer+0.1f*(Input.GetAxis("Horizontal")-steer);
			handbrake=Input.GetButton("Fire2");
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1;
				GCtrl.fadeAlpha=1.2f;
				ResetCar(AI_index);
			}
		}else{
			bool steer_ok=false;
			handbrake=false;
			throttle=0f;
			for (int j=0;j<Input.touchCount;j++){
				Rect rect_slider_a=ButtRect(GCtrl.controls_slider[2]);
				if(rect_slider_a.Contains(Input.GetTouch(j).position)){
					steer_ok=true;
					// The touch's x as a screen fraction, minus the slider transform's x, is
					// scaled by 6.66 and clamped to -1..1, so an offset of 0.075 targets about
					// 0.5; steer moves 20% toward it per tick.
					steer = steer+0.2f*(Mathf.Clamp((Input.GetTouch(j).position.x/Screen.width-GCtrl.controls_slider[2].position.x)*6.66f,-1.0f,1.0f)-steer);
				}else{
					Rect rect_slider_b=ButtRect(GCtrl.controls_slider[1]);
					if(rect_slider_b.Contains(Input.GetTouch(j).position)){
						handbrake=true;
						GCtrl.controls_slider[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);	
					}else{
						Rect rect_slider_c=ButtRect(GCtrl.controls_slider[0]);
						if(rect_slider_c.Contains(Input.GetTouch(j).position)){
							throttle=1f;
							GCtrl.controls_slider[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,0.5f);
						}
					}
				}
			}
			if(throttle==0){
				butt_alpha=GCtrl.controls_slider[0].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_slider[0].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(!handbrake){
				butt_alpha=GCtrl.controls_slider[1].guiTexture.color.a;
				butt_alpha-=0.04f;
				if(butt_alpha<0.1f)
					butt_alpha=0.1f;
				GCtrl.controls_slider[1].guiTexture.color=new Color(0.5f,0.5f,0.5f,butt_alpha);
			}
			if(ControlAuto!=0)
				throttle=1;
			if(!steer_ok)
				steer*=0.9f;
		}
		steer=Mathf.Clamp(steer, -1, 1);
		// The indicator on controls_slider[3] follows steer between x 0.05 and 0.35.
		float steerbarX=0.2f+0.15f*steer;
		Vector3 barPos=GCtrl.controls_slider[3].position;
		barPos.x=steerbarX;
		GCtrl.controls_slider[3].position=barPos;
		Car.throttle=throttle;
		Car.steer=steer*Car.maxsteer;
		Car.handbrake=handbrake;
		Car.stop=false;
	}
	public void XperiaControl () {
		bool steer_ok=false;
		reset=false;		
		// Camera and reset buttons act once per press; CamKey and ResetKey stay set until the
		// button is released.
		if(!CamKey && Input.GetKey(KeyCode.JoystickButton3)){
			GCtrl.GameCamera.FPCamSet=false;
			GCtrl.GameCamera.ThirdSet=false;
			GCtrl.GameCamera.InGameSet=false;
			GCtrl.GameCamera.CameraMode=CircleIndex(GCtrl.GameCamera.CameraMode+1,3);
			CamKey=true;
		}else if(!Input.GetKey(KeyCode.JoystickButton3)){
			CamKey=false;
		}
		if(!ResetKey && Input.GetKey(KeyCode.JoystickButton2)){
			reset=true;
			GCtrl.fadeDir=1;
			GCtrl.fadeAlpha=1.2f;
			ResetCar(AI_index);
			ResetKey=true;
		}else if(!Input.GetKey(KeyCode.JoystickButton2)){
			ResetKey=false;
		}
		handbrake=false;
		throttle=0f;
		// Arrow keys ramp steer the same way as the touch buttons, and with neither held steer
		// decays by 10% per tick.
		if(Input.GetKey(KeyCode.RightArrow)){
			steer_ok=true;
			steer = steer+0.05f+Mathf.Abs(steer)*0.06f;
		}
		if(Input.GetKey(KeyCode.LeftArrow)){
			steer_ok=true;
			steer = steer-0.05f-Mathf.Abs(steer)*0.06f;
		}
		if(Input.GetKey(KeyCode.JoystickButton0))
			throttle=1f;
		if(Input.GetKey(KeyCode.JoystickButton1))
			handbrake=true;
		if(ControlAuto!=0)
			throttle=1;
		if(!steer_ok)
			steer*=0.9f;
		steer=Mathf.Clamp(steer, -1, 1);
		Car.throttle=throttle;
		Car.steer=steer*Car.maxsteer;
		Car.handbrake=handbrake;
		Car.stop=false;
		Car.reset=reset;
	}
	public void GamepadControl () {
		bool steer_ok=false;
		reset=false;
		if(!CamKey && GetGamepadControl(Control_camera)){
			GCtrl.GameCamera.FPCamSet=false;
			GCtrl.GameCamera.ThirdSet=false;
			GCtrl.GameCamera.InGameSet=false;
			GCtrl.GameCamera.CameraMode=CircleIndex(GCtrl.GameCamera.CameraMode+1,3);
			CamKey=true;
		}else if(!GetGamepadControl(Control_camera)){
			CamKey=false;
		}
		if(!ResetKey && GetGamepadControl(Control_reset)){
			reset=true;
			GCtrl.fadeDir=1;
			GCtrl.fadeAlpha=1.2f;
			ResetCar(AI_index);
			ResetKey=true;
		}else if(!GetGamepadControl(Control_reset)){
			ResetKey=false;
		}
		handbrake=false;
		throttle=0f;
		// A left-steer binding of -1, the Horizontal axis pushed left, switches to analog steering
		// that moves 20% toward the axis per tick, with no ramp or decay.
		if(Control_steerL==-1)
			steer=steer+0.2f*(Input.GetAxis("Horizontal")-steer);
		else{
			if(GetGamepadControl(Control_steerR)){
				steer_ok=true;
				steer = steer+0.05f+Mathf.Abs(steer)*0.06f;
			}
			if(GetGamepadControl(Control_steerL)){
				steer_ok=true;
				steer = steer-0.05f-Mathf.Abs(steer)*0.06f;
			}
			if(!steer_ok)
				steer=steer*0.9f;
		}		
		steer=Mathf.Clamp(steer, -1, 1);
		if(GetGamepadControl(Control_acc))
			throttle=1f;
		if(GetGamepadControl(Control_brake))
			handbrake=true;
		if(ControlAuto!=0)
			throttle=1;
		Car.throttle=throttle;
		Car.steer=steer*Car.maxsteer;
		Car.handbrake=handbrake;
		Car.stop=false;
		// FixedUpdate runs this after Switch_Camera in the same tick, so this value replaces the
		// reset Switch_Camera wrote.
		Car.reset=reset;
	}
	public bool GetGamepadControl (int ctl) {
		// Negative codes come in pairs per axis: an odd magnitude tests more than 0.25 below the
		// axis rest value and the next even one more than 0.25 above, so -3 and -4 are Vertical
		// low and high. -24 and -26 test Axis12 and Axis13 above 0.25 with no rest offset, and 0
		// or unlisted codes return false.
		if(ctl>0)
			return Input.GetKey((KeyCode)ctl);
		else
			switch(ctl){
				case -1:
				if(Input.GetAxis("Horizontal")-axis_init[0]<-0.25f)
					return true;
				break;
				case -2:
				if(Input.GetAxis("Horizontal")-axis_init[0]>0.25f)
					return true;
				break;
				case -3:
				if(Input.GetAxis("Vertical")-axis_init[1]<-0.25f)
					return true;
				break;
				case -4:
				if(Input.GetAxis("Vertical")-axis_init[1]>0.25f)
					return true;
				break;
				case -5:
				if(Input.GetAxis("Axis3")-axis_init[2]<-0.25f)
					return true;
				break;
				case -6:
				if(Input.GetAxis("Axis3")-axis_init[2]>0.25f)
					return true;
				break;
				case -7:
				if(Input.GetAxis("Axis4")-axis_init[3]<-0.25f)
					return true;
				break;
				case -8:
				if(Input.GetAxis("Axis4")-axis_init[3]>0.25f)
					return true;
				break;
				case -9:
				if(Input.GetAxis("Axis5")-axis_init[4]<-0.25f)
					return true;
				break;
				case -10:
				if(Input.GetAxis("Axis5")-axis_init[4]>0.25f)
					return true;
				break;
				case -11:
				if(Input.GetAxis("Axis6")-axis_init[5]<-0.25f)
					return true;
				break;
				case -12:
				if(Input.GetAxis("Axis6")-axis_init[5]>0.25f)
					return true;
				break;
				case -13:
				if(Input.GetAxis("Axis7")-axis_init[6]<-0.25f)
					return true;
				break;
				case -14:
				if(Input.GetAxis("Axis7")-axis_init[6]>0.25f)
					return true;
				break;
				case -24:
				if(Input.GetAxis("Axis12")>0.25f)
					return true;
				break;
				case -26:
				if(Input.GetAxis("Axis13")>0.25f)
					return true;
				break;
			}
		return false;
	}
	public void AmazonControl () {
		reset=false;
		if(!CamKey && Input.GetKey(KeyCode.JoystickButton3)){
			GCtrl.GameCamera.FPCamSet=false;
			GCtrl.GameCamera.ThirdSet=false;
			GCtrl.GameCamera.InGameSet=false;
			GCtrl.GameCamera.CameraMode=CircleIndex(GCtrl.GameCamera.CameraMode+1,3);
			CamKey=true;
		}else if(!Input.GetKey(KeyCode.JoystickButton3)){
			CamKey=false;
		}
		if(!ResetKey && Input.GetKey(KeyCode.JoystickButton2)){
			reset=true;
			GCtrl.fadeDir=1;
			GCtrl.fadeAlpha=1.2f;
			ResetCar(AI_index);
			ResetKey=true;
		}else if(!Input.GetKey(KeyCode.JoystickButton2)){
			ResetKey=false;
		}
		handbrake=false;
		throttle=0f;
		// Either the button or the matching analog input past 0.25 drives throttle and handbrake.
		if(Input.GetKey(KeyCode.JoystickButton0) || Input.GetAxis("Axis12")>0.25f)
			throttle=1f;
		if(Input.GetKey(KeyCode.JoystickButton1) || Input.GetAxis("Axis13")>0.25f)
			handbrake=true;
		if(ControlAuto!=0)
			throttle=1;
		steer=steer+0.2f*(Input.GetAxis("Horizontal")-steer);
		steer=Mathf.Clamp(steer, -1, 1);
		Car.throttle=throttle;
		Car.steer=steer*Car.maxsteer;
		Car.handbrake=handbrake;
		Car.stop=false;
		// Written after Switch_Camera in the same tick, replacing the reset it set.
		Car.reset=reset;
	}
	public void AI_Control () {
		int adj=0;
		Vector3 n=Vector3.zero;
		float str_factor=0;
		// The lookahead in vertices grows with speed as speed*AI_adj0 - 2, clamped and then
		// truncated: at speed 20 with AI_adj0 0.25 it is 3.
		if(GCtrl.mytrack.AI_type==0){
			if(Car.surf_i==2)
				adj=(int)Mathf.Clamp(rigidbody.velocity.magnitude*AI_adj0-2,1,4);
			else
				adj=(int)Mathf.Clamp(rigidbody.velocity.magnitude*AI_adj0-2,2,3);
			str_factor=Mathf.Clamp((rigidbody.velocity.magnitude-10)/15,0,AI_adj2);
			n=AIDirection(CircleIndex(AI_index+adj,AI_count),0);
			// The target is the scaled arcsine of the lookahead direction against the car's right
			// vector, minus the weighted lateral offsets from both lines, clamped to plus or minus
			// 30; Car.steer moves 30% toward it per tick.
			Car.steer=Car.steer+0.3f*(Mathf.Clamp(57.32484f*Mathf.Asin(Vector3.Dot(transform.right,n))-AIDistance(AI_index,0)*(AI_adj1*(1-str_factor)*3.5f)-AIDistance(AI_index,1)*(AI_adj1*str_factor*3.5f),-30,30)-Car.steer);
		}else if(GCtrl.mytrack.AI_type==1){
			if(Car.surf_i==2)
				adj=(int)Mathf.Clamp(rigidbody.velocity.magnitude*AI_adj0-2,2,4);
			else
				adj=(int)Mathf.Clamp(rigidbody.velocity.magnitude*AI_adj0-2,2,3);
			n=AIDirection(CircleIndex(AI_index+adj,AI_count),0);
			speedf=Mathf.Clamp((rigidbody.velocity.magnitude-10)/8,0,1);
			Car.steer=Car.steer+0.3f*(AI_turn_factor*Mathf.Clamp(57.32484f*Mathf.Asin(Vector3.Dot(transform.right,n))-AIDistance(AI_index,0)*2.5f,-30,30)+AI_adj_new*speedf*AICenter(AI_index,1).y-Car.steer);
		}
		Car.handbrake=false;
		// When index_ahead is 1 or 2, throttle eases to 0.7.
		if(index_ahead>0 && index_ahead<3)
			Car.throttle=0.7f;
		else
			Car.throttle=1f;
			// This check is outside the else, so on every AI tick a steer beyond 20 applies the
			// handbrake when speed exceeds 70% of TopSpeed.
			if(Mathf.Abs(Car.steer)>20){
				if(rigidbody.velocity.magnitude>0.7f*Car.TopSpeed)
					Car.handbrake=true;
				else
					Car.handbrake=false;
			}
		if(Mathf.Abs(Car.relativeVelocity.z)>Car.TopSpeed){
			Car.throttle=0.2f;
		}
		Car.stop=false;
		// The stuck timer passes resetTime 5 after 151 consecutive slow or airborne ticks, then
		// the car is reset to its current vertex.
		if(rigidbody.velocity.magnitude<2 || Car.airborne){
			resetTimer+=0.03333f;
		}else{
			resetTimer=0;
		}
		if(resetTimer>resetTime){
			resetTimer=0;
			ResetCar(AI_index);
		}
	}
	public void Stop_Control () {
		// Holds the car with zero steer and throttle and both the handbrake and stop flags set.
		Car.steer=0;
		Car.throttle=0;
		Car.handbrake=true;
		Car.stop=true;
	}
	public void Switch_Camera () {
		reset=false;
		// A touch in the left quarter and top third of the screen cycles the camera; one in the
		// right quarter and top third resets the car and ends the scan, so a touch-down triggers
		// at most one reset.
		if(Input.touchCount>0 && !Touched){
			Touched=true;
			for (int j=0;j<Input.touchCount;j++){
				if(Input.GetTouch(j).position.x<Screen.width*0.25f){
					if(Input.GetTouch(j).position.y>Screen.height*0.66f){
						GCtrl.GameCamera.FPCamSet=false;
						GCtrl.GameCamera.ThirdSet=false;
						GCtrl.GameCamera.InGameSet=false;
						GCtrl.GameCamera.CameraMode=CircleIndex(GCtrl.GameCamera.CameraMode+1,3);
					}
				}else if(Input.GetTouch(j).position.x>Screen.width*0.75f){
					if(Input.GetTouch(j).position.y>Screen.height*0.66f){
						reset=true;
						GCtrl.fadeDir=1;
						GCtrl.fadeAlpha=1.2f;
						ResetCar(AI_index);
						break;
					}
				}
			}
		}else if(Input.touchCount==0 && Touched){
			Touched=false;			
		}
		// Car.reset is true only on the tick a reset touch begins.
		Car.reset=reset;
	}
	public int CircleIndex(int index,int count){
		// Wraps by a single count, so it is valid for index from -count to 2*count-1: with count
		// 10, 10 gives 0 and -1 gives 9.
		if(index<=count-1 && index>=0)
			return index;
		else if(index>count-1)
			return index-count;
		else
			return index+count;
	}
	public Vector3 AICenter (int index,int line) {
		Vector3 point=Vector3.zero;
		Vector3 point1=Vector3.zero;
		if(line==0)
			point=AI_mesh.vertices[index];
		else if(line==1)
			point=AI_mesh.vertices[index+AI_count];
		// Mesh axes map to world as (-x, z, y), so vertex (1, 2, 3) becomes (-1, 3, 2).
		point1.x=-point.x;
		point1.y=point.z;
		point1.z=point.y;
		return point1;
	}
	public Vector3 AIDirection (int index,int line) {
		Vector3 n;
		// The three segment vectors telescope to center(index+2) minus center(index-1), so the
		// result is the direction across four vertices.
		n = AICenter(CircleIndex(index, AI_count),line) - AICenter(CircleIndex(index-1, AI_count),line);
		n += AICenter(CircleIndex(index+1, AI_count),line) - AICenter(CircleIndex(index, AI_count),line);
		n += AICenter(CircleIndex(index+2, AI_count),line) - AICenter(CircleIndex(index+1, AI_count),line);
		n.Normalize();
		return n;
	}
	public Vector3 AIFront (int index,int line) {
		Vector3 f;
		// AICenter(index) is not wrapped, so index must already be in range.
		f = AICenter(CircleIndex(index+1, AI_count),line) - AICenter(index,line);
		f.Normalize();
		return f;
	}
	public Vector3 AIRight (int index,int line) {
		Vector3 r;
		// The segment's right side on the ground plane: front (0, 0, 1) gives (1, 0, 0).
		r = -Vector3.Cross(AIFront(index,line),Vector3.up);
		return r;
	}
	public float AIDistance(int index,int line){
		Vector3 d=Vector3.zero;
		Vector3 right;
		Vector3 center;
		center=AICenter(index,line);
		right=AIRight(index,0);
		if(AI_Instruct==0)
			d=transform.position-center;
		else if(AI_Instruct==1)
			d=transform.position-center-1*right;
		else if(AI_Instruct==-1)
			d=transform.position-center+1*right;
		// Positive when the car is to the right of the reference point; with AI_Instruct 1, a car
		// one unit right of the centre reads 0.
		return Vector3.Dot(d,right);
	}
	public bool IsWrongway (int index,int line) {
		bool isWrongway = false;
		// Both vectors are unit length, so below -0.5 means facing more than 120 degrees away from
		// the segment direction.
		if(Vector3.Dot(transform.forward,AIFront(index,line))<-0.5f)
			isWrongway = true;
		return isWrongway;
	}
	public float SqrDistance(int index){
		Vector3 d;
		d=transform.position-AICenter(index,0);
		// Squared distance is enough, because FixedUpdate only compares these values.
		return d.sqrMagnitude;
	}
	public void ResetCar(int index){
		transform.position = AICenter(index,0)+Vector3.up*0.75f;
		transform.rotation = Quaternion.LookRotation(AIFront(index,0), Vector3.up);
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		AI_index=index;
	}
	public float IndexDistance(int index){
		Vector3 f;
		Vector3 d;
		f=AIFront(index,0);
		d=transform.position-AICenter(index,0);
		// Each vertex is worth 10 and each lap AI_count vertices, and the vertex term uses the
		// AI_index field: AI_count 100, laps 0, AI_index 5 and 2 units along the segment give
		// 2052.
		return Vector3.Dot(d,f)+10*(AI_index+(laps+2)*AI_count);
	}
	public Rect ButtRect(Transform butt){
		Rect rect=new Rect();
		// The button's localPosition is its centre in screen fractions, and its width and height
		// are localScale times localEulerAngles on the same axis: x 0.8, scale 0.1 and euler x 1
		// span 0.75 to 0.85 of the screen width.
		rect.Set(Screen.width*(butt.localPosition.x-0.5f*butt.localScale.x*butt.localEulerAngles.x),Screen.height*(butt.localPosition.y-0.5f*butt.localScale.y*butt.localEulerAngles.y),Screen.width*butt.localScale.x*butt.localEulerAngles.x,Screen.height*butt.localScale.y*butt.localEulerAngles.y);
		return rect;
	}
	public void GetInit(){
		int i=0;
		// Samples each axis at rest; rest values under 0.25 in magnitude count as centred, so only
		// an off-centre axis gets an offset, and a rest of -1 makes a reading of -0.5 count as 0.5
		// above rest.
		axis_init[0]=Input.GetAxis("Horizontal");
		axis_init[1]=Input.GetAxis("Vertical");
		axis_init[2]=Input.GetAxis("Axis3");
		axis_init[3]=Input.GetAxis("Axis4");
		axis_init[4]=Input.GetAxis("Axis5");
		axis_init[5]=Input.GetAxis("Axis6");
		axis_init[6]=Input.GetAxis("Axis7");
		for(i=0; i<7; i++){
			if(Mathf.Abs(axis_init[i])<0.25f)
				axis_init[i]=0;
		}
	}
	public float LaptimeAdjust(int index){
		Vector3 f;
		Vector3 d;
		f=AIFront(index,0);
		// Distance past the midpoint of the segment before vertex index, divided by speed along
		// that segment, gives the time since crossing it: 0.5 units past at 30 units per second
		// gives about 0.0167.
		d=transform.position-(0.5f*(AICenter(index,0)+AICenter(CircleIndex(index-1, AI_count),0)));
		return Vector3.Dot(d,f)/Vector3.Dot(rigidbody.velocity,f);
	}
}
