using System;

/// <summary>
/// One physics tick of driver input: steer in degrees, throttle 0 to 1, and the handbrake, stop
/// and reset flags. GameControl records one a tick for the replay.
/// </summary>
[Serializable]
public class CarControl {
	public float steer;
	public float throttle;
	public bool handbrake;
	public bool stop;
	public bool reset;
}
