/*
 * Controls a close-up view. Show and Hide switch its camera and child GraphicRaycaster together
 * and tell the player whether to use the close-up camera. Flip mirrors the caption text to match
 * the facing direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class VELRALIX_CloseUpCam : MonoBehaviour {

	public Camera cam;
	public Text closeUpText;
	TextAnchor initialAlignment;
	GraphicRaycaster rayCaster;

	public void Awake()
	{
		// Show, Hide and Flip depend on the raycaster and starting alignment cached here.
		initialAlignment = closeUpText.alignment;
		rayCaster = GetComponentInChildren<GraphicRaycaster> ();
	}

	/// <summary>
	/// Shows this closeUp panel
	/// </summary>
	public void Show()
	{
		rayCaster.enabled = true;
		cam.enabled = true;
		VELRALIX_Player.ii.UseCloseUpCamera (true);
	}


	/// <summary>
	/// Hides this closeUp panel
	/// </summary>
	public void Hide()
	{
		rayCaster.enabled = false;
		cam.enabled = false;
		VELRALIX_Player.ii.UseCloseUpCamera (false);
	}

	public void Flip(bool facingRight)
	{
		if (facingRight == false) {
			closeUpText.alignment = TextAnchor.MiddleRight;
			closeUpText.rectTransform.localScale = new Vector3(-1, 1, 1);
			Vector3 v = closeUpText.rectTransform.anchoredPosition;
			// The mirrored text moves left by its width and the other branch moves it back, so
			// repeated calls with the same value keep shifting it.
			v.x = v.x - closeUpText.rectTransform.rect.width;
			closeUpText.rectTransform.anchoredPosition = v;

		} else {
			closeUpText.alignment = TextAnchor.MiddleLeft;
			closeUpText.alignment = initialAlignment;

			Vector3 v = closeUpText.rectTransform.anchoredPosition;

			v.x = v.x + closeUpText.rectTransform.rect.width;
			closeUpText.rectTransform.anchoredPosition = v;

			closeUpText.rectTransform.localScale = new Vector3(1, 1, 1);
		}
	}
}
