using System;

/// <summary>
/// One challenge level of the menu's challenge screen.
/// </summary>
[Serializable]
public class Challenge {
}
