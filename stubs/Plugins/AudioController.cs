// Stand-in for ClockStone Audio Toolkit's AudioController (static calls only). No sound is played:
// each call is logged.
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static void Play (string audioID)
	{
		Debug.Log ("[Audio] Play " + audioID);
	}

	public static void PlayMusic (string audioID)
	{
		Debug.Log ("[Audio] PlayMusic " + audioID);
	}

	public static void Stop (string audioID)
	{
		Debug.Log ("[Audio] Stop " + audioID);
	}

	public static void StopAll ()
	{
		Debug.Log ("[Audio] StopAll");
	}
}
