// Stand-in for the Cardboard VR SDK's Cardboard class: the SDK singleton and its trigger, which
// the host sets true for the one frame in which the trigger is pulled.
public class Cardboard {
	public static Cardboard SDK = new Cardboard();
	public bool CardboardTriggered;
}
