/*
 * Each LateUpdate, after movement, keeps this camera inside a mapX by mapY area centred on the
 * main camera. Its orthographic size is first held between 0.1 and the main camera's size. Its
 * position is then clamped to that area and rounded to three decimals.
 */
using UnityEngine;
using System;

namespace VELRALIX{
	public class Camera_Bound : MonoBehaviour {
				

				public float mapX;
				public float mapY;

				private float minX;
				private float maxX;
				private float minY;
				private float maxY;
				private float vertExtent;
				private float horzExtent;

				void Update () {

				}
				
				void LateUpdate () {
			
								if (GetComponent<Camera> ().orthographicSize >= Camera.main.orthographicSize) {
										GetComponent<Camera> ().orthographicSize = Camera.main.orthographicSize;
								}
								if (GetComponent<Camera> ().orthographicSize <= 0.1f) {
										GetComponent<Camera> ().orthographicSize = 0.1f;
								}
						vertExtent = GetComponent<Camera> ().orthographicSize;
						// The horizontal half-width comes from the aspect ratio: size 5 on a
						// 1920x1080 screen gives 5*1920/1080 ≈ 8.89.
						horzExtent = vertExtent * Screen.width / Screen.height;

						// With mapX 20 and horzExtent 8.89, x may move from 1.11 below to 1.11
						// above the main camera's x.
						minX = Camera.main.transform.position.x + (horzExtent - mapX / 2.0f);
						maxX = Camera.main.transform.position.x + (mapX / 2.0f - horzExtent);
						minY = Camera.main.transform.position.y + (vertExtent - mapY / 2.0f);
						maxY = Camera.main.transform.position.y + (mapY / 2.0f - vertExtent);
		                
						Vector3 limit = transform.position;
						limit.x = (float)Math.Round(Mathf.Clamp (limit.x, minX, maxX), 3);
						limit.y =  (float)Math.Round(Mathf.Clamp (limit.y, minY, maxY), 3);
						transform.position = limit;
				}
		}
}
