/*
 * Fades the screen to and from black by changing the alpha of an image, reached through a
 * singleton found on first use. FadedOut and FadedIn record the last fade that finished, so a
 * repeated fade returns at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VELRALIX_CameraEffects : MonoBehaviour {

	public Image fadeImage;
	public bool FadedOut = false;
	public bool FadedIn = false;

	private static VELRALIX_CameraEffects _ii = null;
	public static VELRALIX_CameraEffects ii
	{
		get
		{
			if( _ii == null )
			{
				// The search runs only while nothing is cached, and it runs again on each access
				// if the scene has no instance.
				_ii = (VELRALIX_CameraEffects) FindObjectOfType(typeof(VELRALIX_CameraEffects)); 
			}
			
			return _ii;
		}
	}

	public IEnumerator IFadeOut(float fadeSpeed = 4)
	{
		if(FadedOut == true) yield break;

		fadeImage.enabled = true;
		fadeImage.color = new Color(0,0,0,0);
		float alpha = 0;

		while(FadedOut == false)
		{
		       // Example: at the default speed of 4, alpha rises by 0.04 per step, so it passes
		       // 0.99 after 25 steps, each waiting 0.004 seconds.
		       alpha += fadeSpeed / 100f;
			if(alpha> 1) alpha= 1;

			fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, alpha);   

			if (fadeImage.color.a >= 0.99f) {
				FadedOut = true;
				FadedIn = false;
			}
			yield return new WaitForSeconds(fadeSpeed/1000f);
		}
		yield return new WaitForSeconds(0.01f);
		yield break;
	}

	public IEnumerator IFadeIn(float fadeSpeed = 4)
	{
		if(FadedIn == true) yield break;
		fadeImage.color = new Color(0, 0, 0, 255);
		fadeImage.enabled = true;

		float alpha = 1;

		while (FadedIn == false)
		{
			alpha -= fadeSpeed  / 100f;
			if(alpha < 0) alpha= 0;

			fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, alpha);  

			if (fadeImage.color.a <= 0.01)
			{
				FadedIn = true;
				fadeImage.enabled = false;
				FadedOut = false;
			}
			// Each fade-in step waits fadeSpeed/100 seconds, ten times longer than a fade-out
			// step.
			yield return new WaitForSeconds(fadeSpeed / 100f);
		}
	}
}
