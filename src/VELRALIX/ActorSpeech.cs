/*
 * Holds the speech text and its background image, reached through a lazily found scene instance;
 * showing or hiding switches only the background image, not the text.
 */
using UnityEngine;
using Vexe.Runtime.Types;
using UnityEngine.UI;

namespace VELRALIX{
public class ActorSpeech : BaseBehaviour {

	public Text ActorSpeechTextUI;
	public Image BackgroundUIImage;

	private static ActorSpeech _ii = null;
	public static ActorSpeech ii {
		get {
			if (_ii == null)
				_ii = (ActorSpeech)FindObjectOfType (typeof(ActorSpeech));
			return _ii;
		}
	}


	public void ShowUI(){
		BackgroundUIImage.enabled = true;
	}

	public void HideUI(){
		BackgroundUIImage.enabled = false;
	}
}
}
