/*
 * Plays music clips back to back: a coroutine checks once a second and starts the next clip
 * whenever the AudioSource has stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JukeBox : MonoBehaviour {

	public List<AudioClip> musicCollection;
	public AudioSource audioSource;
	public int clipPlayingIndex;
	
	void Start () {
		StartCoroutine (IPlayJukeBox());
	}

	public IEnumerator IPlayJukeBox(){
		while (true) {

			if(!audioSource.isPlaying){
				// The index is incremented before use, so a starting value of 0 plays element 1
				// first, and it wraps to 0 after the last clip.
				clipPlayingIndex ++;
				if(clipPlayingIndex>musicCollection.Count-1)
				   clipPlayingIndex = 0;
				audioSource.clip = musicCollection[clipPlayingIndex];
					audioSource.Play();
				}
			yield return new WaitForSeconds(1f);
		}
	}
	
	void Update () {
	
	}
}
