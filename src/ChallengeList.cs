using UnityEngine;

/// <summary>
/// The menu's list of challenge levels.
/// </summary>
public class ChallengeList : MonoBehaviour {
}
