/*
 * Plays a repeating pattern forever: hammer with drill1, another hammer 0.4 s later, then hammer
 * with drill2 0.4 s after that, followed by a three-second pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestloopSound : MonoBehaviour {

	AudioSource sound;

	public AudioClip hammer;
	public AudioClip drill1;
	public AudioClip drill2;
	// Use this for initialization
	void Start () {
		// Expects an AudioSource on the same GameObject; PlayOneShot lets the paired clips overlap
		// on it.
		sound = GetComponent<AudioSource> ();
		StartCoroutine (audioCoroutine ());
	}

	IEnumerator audioCoroutine(){
		while (true) {
			sound.PlayOneShot (hammer);
			sound.PlayOneShot (drill1);
			yield return new WaitForSeconds (0.4f);
			sound.PlayOneShot (hammer);
			yield return new WaitForSeconds (0.4f);
			sound.PlayOneShot (hammer);
			sound.PlayOneShot (drill2);
			yield return new WaitForSeconds (3f);
		}
	}
}
