using UnityEngine;

/// <summary>
/// Second part of the menu component; its fields and callbacks are in menus.cs.
/// </summary>
public partial class menus : MonoBehaviour {
}
