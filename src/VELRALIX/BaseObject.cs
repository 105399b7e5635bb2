/*
 * Gives interactive scene objects shared behaviour: a unique name kept in step with the
 * interactiveObjects map on VELRALIX_Defaults.ii, optional event posting, simple audio control and
 * lookup of the enclosing Room. The OnChanged attribute on UniqueName points at UpdateDefaults, so
 * editing the name re-registers the object under the new key. The audio methods all read the
 * AudioSource on the same GameObject and only log a warning when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using Newtonsoft.Json;
using VELRALIX;
using UnityEngine;
using Vexe.Runtime.Extensions;
using Vexe.Runtime.Helpers;
using Vexe.Runtime.Types;


namespace VELRALIX {
	[DefineCategory("Status", "Events", "Setup")]
	public class BaseObject: BaseBehaviour {
				
		[OnChanged("UpdateDefaults")]
		[Comment("The unique name of the object that will be uised on defaults and scripting", true)]
		public string UniqueName;

		
		[Show]
		[Category("Setup")]
		[Comment("If true, this object will generate events after each action (use, examine, talk) these events can then be used to trigger an anything (update a quest for example)", true)]
		public bool GenerateEvents;
 		

 			
		public BaseObject(){}
		
		/// <summary>
		/// Drops every key that maps to this object, then frees the new name even if another object
		/// holds it, then adds it. Renaming from "door" to "gate" removes "door" and replaces any
		/// other object stored under "gate". Keys are copied with ToList so entries can be removed
		/// while looping.
		/// </summary>
		public void UpdateDefaults(string uniqueName){
			if(VELRALIX_Defaults.ii.interactiveObjects.ContainsValue(this)){
				foreach(string key in VELRALIX_Defaults.ii.interactiveObjects.Keys.ToList()){
					if(VELRALIX_Defaults.ii.interactiveObjects[key] == this){
						VELRALIX_Defaults.ii.interactiveObjects.Remove(key);
					}
				}
			}
			if(VELRALIX_Defaults.ii.interactiveObjects.ContainsKey(uniqueName)){
				VELRALIX_Defaults.ii.interactiveObjects.Remove(uniqueName);
			}
			VELRALIX_Defaults.ii.interactiveObjects.Add(uniqueName, this);
		}
		
		/// <summary>
		/// Nothing is posted unless GenerateEvents is set.
		/// </summary>
		public void PostEvent(ActorActions action){
			if(GenerateEvents){
				Message.Post(new OnInteractiveObjectAction(action));
			}
		}
		
		
		public void AudioPlayOnce(AudioClip clip){
			
			AudioSource audioSource = GetComponent<AudioSource>();
			
			if(audioSource == null){
				
				Debug.LogWarning("No audioSource to play the clip: " + clip.name + " in " + this.gameObject.name + "Please attach an auidoSource first.");
				return;
				
			}
		
			Debug.Log("Play Sound");
			// Storing the clip lets AudioStop recognise it later; PlayOneShot itself plays the
			// clip it is given.
			audioSource.clip = clip;
			audioSource.loop = false;
			audioSource.PlayOneShot(clip);
		}
		
		public void AudioPlayLooping(AudioClip clip){
			
			AudioSource audioSource = GetComponent<AudioSource>();
			
			if(audioSource == null){
				
				Debug.LogWarning("No audioSource to play the clip: " + clip.name + " in " + this.gameObject.name + "Please attach an auidoSource first.");
				return;
				
			}
		
			audioSource.clip = clip;
			audioSource.loop = true;
			audioSource.Play();
				
			Debug.Log("Play Sound");
		}
		
		
		public void AudioStop(AudioClip clip){
			AudioSource audioSource = GetComponent<AudioSource>();
			
			if(audioSource == null){
				
				Debug.LogWarning("No audioSource on " + this.gameObject.name + "Nothing To Stop");
				return;
				
			}
			
			Debug.Log("Stop Sound");
			// A different current clip leaves playback untouched.
			if(audioSource.clip == clip) audioSource.Stop();
		}
		
		public void AudioStopAll(){
			AudioSource audioSource = GetComponent<AudioSource>();
			
			if(audioSource == null){
				
				Debug.LogWarning("No audioSource on " + this.gameObject.name + "Nothing To Stop");
				return;
				
			}
			
			Debug.Log("Stop Sound");
			audioSource.Stop();
		}
			
		
		/// <summary>
		/// Searches this GameObject and then its parents, and returns null if no Room is found.
		/// </summary>
		public Room GetRoom(){
			return gameObject.GetComponentInParent<Room>();
		}
		

	}

}
