using UnityEngine;

/// <summary>
/// A sound effect: plays its clip once on the AudioSource beside it.
/// </summary>
public class SoundEffect : MonoBehaviour
{
	public AudioClip _clip;

	public void play()
	{
		AudioSource source = GetComponent<AudioSource>();
		source.clip = _clip;
		source.loop = false;
		source.Play();
	}
}
