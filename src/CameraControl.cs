using UnityEngine;

/// <summary>
/// The race camera. During the intro and in replay it stands at the track camera and looks at the
/// target; otherwise it rides with the car in one of three views.
/// </summary>
public class CameraControl : MonoBehaviour {
	public Transform target;
	public Car mycar;
	public TrackCamera TrackCam;
	public int trackcam_i;
	public bool IsStart;
	public bool IsReplay;
	// 0 chase, 1 far third-person, 2 in-car.
	public int CameraMode;
	// Each view jumps into place while its flag is clear, then follows smoothly.
	public bool InGameSet;
	public bool ThirdSet;
	public bool FPCamSet;
	// Offsets in the car's axes.
	public Vector3 InGameOffset = new Vector3(0, 2.5f, -6);
	public Vector3 ThirdOffset = new Vector3(0, 6, -14);
	public Vector3 FPCamOffset = new Vector3(0, 1.1f, 0.3f);
	public float follow = 0.2f;

	public void LateUpdate () {
		if (IsStart || IsReplay) {
			transform.position = TrackCam.trans.position + TrackCam.crane;
			camera.fieldOfView = TrackCam.fov;
			transform.LookAt(target);
			return;
		}
		Transform car = mycar.transform;
		bool set;
		Vector3 offset;
		if (CameraMode == 0) {
			set = InGameSet;
			offset = InGameOffset;
			InGameSet = true;
		} else if (CameraMode == 1) {
			set = ThirdSet;
			offset = ThirdOffset;
			ThirdSet = true;
		} else {
			set = FPCamSet;
			offset = FPCamOffset;
			FPCamSet = true;
		}
		Vector3 place = car.position + car.rotation * offset;
		if (set) {
			transform.position = Vector3.Lerp(transform.position, place, follow);
			transform.rotation = Quaternion.Slerp(transform.rotation, car.rotation, follow);
		} else {
			transform.position = place;
			transform.rotation = car.rotation;
		}
	}
}
