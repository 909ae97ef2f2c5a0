// Stand-in for ClockStone Audio Toolkit's AudioController (static calls only). No sound is played:
// each call is logged, and the id of the music playing is kept in CurrentMusic.
using UnityEngine;

public class AudioController : MonoBehaviour
{
	/// <summary>The id of the music playing, or null.</summary>
	public static string CurrentMusic { get; private set; }

	public static void Play (string audioID)
	{
		Debug.Log ("[Audio] Play " + audioID);
	}

	public static void PlayMusic (string audioID)
	{
		Debug.Log ("[Audio] PlayMusic " + audioID);
		CurrentMusic = audioID;
	}

	/// <summary>Returns true when the id was the music playing (the only thing tracked).</summary>
	public static bool Stop (string audioID)
	{
		Debug.Log ("[Audio] Stop " + audioID);
		if (audioID != null && audioID == CurrentMusic) {
			CurrentMusic = null;
			return true;
		}
		return false;
	}

	public static void StopAll ()
	{
		Debug.Log ("[Audio] StopAll");
		CurrentMusic = null;
	}
}
