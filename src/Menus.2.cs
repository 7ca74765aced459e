using UnityEngine;

/// <summary>
/// Empty component with no fields or callbacks, so attaching it to an object changes nothing.
/// </summary>
public class menus : MonoBehaviour {
}
