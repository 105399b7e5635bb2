using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX
{

	[System.Serializable]
	public class ScreenShake : GameEvent {

		[Show]
		[Comment("Camera to apply the shaking. Uses the cutscene camera if null.", true)]
		public Camera CameraToShake;

		[Comment("How long the object should shake for.", true)]
		[fSlider(0f, 60f)]
		public float shakeTime;

		[Comment("Should we wait until the animation is done to continue?", true)]
		public bool waitEnd;

		// Amplitude of the shake. A larger value shakes the camera harder.
		[Comment("Amplitude of the shake. A larger value shakes the camera harder.", true)]
		[fSlider(0f, 10f)]
		public float shakeAmount = 0.7f;

		// The rate at whcih the shake decreases.
		[Comment("The rate at whcih the shake decreases.", true)]
		[fSlider(0f, 10f)]
		public float decreaseFactor = 1.0f;

		Vector3 originalPosition;
		float defaultShakeTime;
		IEnumerator parallelShake;

		public ScreenShake(){}

		public override IEnumerator IExecute ()
		{
			if (CameraToShake == null) CameraToShake = CutsceneCamera.ii.cam;

			defaultShakeTime = shakeTime;
			originalPosition = CameraToShake.transform.position;

			if (waitEnd)
			{
				// Each step is one frame and subtracts that frame's deltaTime, so with a
				// decreaseFactor of 1 a shakeTime of 1 lasts one second.
				while (shakeTime > 0)
				{
					Vector2 rndPos = Random.insideUnitSphere * shakeAmount;
					CameraToShake.transform.position = originalPosition + (Vector3)rndPos;
					shakeTime -= Time.deltaTime * decreaseFactor;
					yield return null;
				}
				// shakeTime is counted down in place, so it is restored for the next run.
				shakeTime = defaultShakeTime;
				CameraToShake.transform.position = originalPosition;
				isDone = true;
			}
			else
			{
				// With waitEnd off, the shake runs on the CutsceneController and this event
				// returns at once. isDone is set only when that shake ends.
				if (parallelShake != null) CutsceneController.ii.StopCoroutine (parallelShake);
				parallelShake = IParallelShake();
				CutsceneController.ii.StartCoroutine (parallelShake);
			}
		}


		/// <summary>
		/// Same loop as the blocking branch. Restores the camera and flags done once shakeTime
		/// reaches zero or below.
		/// </summary>
		public IEnumerator IParallelShake ()
		{
			while (shakeTime > 0)
			{
				Vector2 rndPos = Random.insideUnitSphere * shakeAmount;
				CameraToShake.transform.position = originalPosition + (Vector3)rndPos;
				shakeTime -= Time.deltaTime * decreaseFactor;
				yield return null;
			}
			shakeTime = defaultShakeTime;
			CameraToShake.transform.position = originalPosition;
			isDone = true;
		}
	}
}
