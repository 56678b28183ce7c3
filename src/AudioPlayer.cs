/*
 * Holds the game's sound effects and background music; Awake makes the latest instance the one
 * GetInstance returns, and other scripts play sounds through it.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	private static AudioPlayer _singleton;

	public SoundEffect effect_02;
	public SoundEffect effect_03;
	public SoundEffect gameEnter;

	// Background music, played on the AudioSource beside this component.
	public AudioClip[] _bgm;

	public bool gamePlaying;

	public static AudioPlayer GetInstance()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	public void playBgm(int index)
	{
		AudioSource source = GetComponent<AudioSource>();
		// index must lie within _bgm; the clip then loops.
		source.clip = _bgm[index];
		source.loop = true;
		source.Play();
	}
}
