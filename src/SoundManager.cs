/*
 * Plays the button-click or purchase clip once through the assigned audio source; the last awoken
 * instance is kept statically.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioSource audioSource;
	public AudioClip buttonClick;
	public AudioClip buyIAP;

	public static SoundManager instance { get; set; }

	void Awake()
	{
		instance = this;
	}

	public void SoundButtonClick(){
		audioSource.PlayOneShot (buttonClick);
	}
	public void Sound_BuyIAP(){
		audioSource.PlayOneShot (buyIAP);
	}
}
