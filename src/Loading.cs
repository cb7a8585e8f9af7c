using UnityEngine;

/// <summary>
/// Set once Gameplay has woken.
/// </summary>
public static class Loading
{
	public static bool IsGameplayLoaded;
}
