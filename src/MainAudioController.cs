/*
 * Plays one looping background clip, chosen by index from the clip array, on this object's
 * AudioSource, or stops playback.
 */
using UnityEngine;

public class MainAudioController : MonoBehaviour {

	public AudioClip[] bgms;

	AudioSource audioSource;

	// Use this for initialization
	void Awake () {

		// Fetched in Awake so PlayBGM works when called from other objects' Start.
		audioSource = GetComponent<AudioSource>();

	}

	void Start() {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool PlayBGM(int index) {

		// Index -1 stops playback; any other out-of-range index returns false and leaves playback
		// unchanged.
		if(index < bgms.Length && index >= 0) {
			audioSource.clip = bgms[index];
			audioSource.loop = true;
			audioSource.Play();
			return true;
		} else if(index == -1) {
			audioSource.Stop();
			return true;
		}

		return false;
	}
}
