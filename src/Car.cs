using UnityEngine;

/// <summary>
/// One car: turns the driver's inputs into the motion of its rigidbody, and keeps the speed and
/// the surface that the HUD and the drivers read.
/// </summary>
public class Car : MonoBehaviour {
	// Driver input for this tick; steer is in degrees.
	public float steer;
	public float throttle;
	public bool handbrake;
	public bool stop;
	public bool reset;
	public float maxsteer = 30;
	// Metres per second, and metres per second squared at full throttle.
	public float TopSpeed = 40;
	public float Acceleration = 8;
	public float SpeedMultiply = 1;
	public float HandbrakeDecel = 15;
	public float Wheelbase = 2.5f;
	public bool PlayerCar;
	public GameControl GCtrl;
	public Transform carbody;
	public int surf_i;
	public bool airborne;
	public Vector3 relativeVelocity;
	public int kmh;

	/// <summary>
	/// Bicycle model: throttle speeds the car up toward TopSpeed, the handbrake slows it, stop holds
	/// it still, and steer turns the heading by speed * tan(steer) / Wheelbase radians a second.
	/// </summary>
	public void FixedUpdate () {
		float speed = Vector3.Dot(rigidbody.velocity, transform.forward);
		if (stop) {
			speed = 0;
		} else {
			speed = Mathf.Min(speed + throttle * Acceleration * Time.fixedDeltaTime, TopSpeed);
			if (handbrake)
				speed = Mathf.Max(speed - HandbrakeDecel * Time.fixedDeltaTime, 0);
		}
		transform.Rotate(0, Mathf.Rad2Deg * speed * Mathf.Tan(Mathf.Deg2Rad * steer) / Wheelbase * Time.fixedDeltaTime, 0);
		rigidbody.velocity = transform.forward * speed;
		// No side-slip in this model: the car moves straight along its heading.
		relativeVelocity = new Vector3(0, 0, speed);
		kmh = Mathf.RoundToInt(rigidbody.velocity.magnitude * 3.6f);
	}

	public void OnCollisionStay (Collision collision) {
		airborne = false;
		for (int i = 0; i < GCtrl.Surf.Length; i++)
			if (GCtrl.Surf[i].material == collision.collider.sharedMaterial)
				surf_i = i;
	}

	public void OnCollisionExit (Collision collision) {
		airborne = true;
	}
}
