/*
 * Static switches for audio, music and trap unlock, which any code can read without an instance.
 */
using UnityEngine;

public class GeneralConfig : MonoBehaviour {

	public static bool allowAudio = true;
	public static bool allowMusic = true;

	public static bool unlockedTrap = false;
}
