using UnityEngine;

namespace VELRALIX {
    public static class CameraExtensions {
        /// <summary>
        /// Returns the minimum X and Y coordinates of the camera boundaries.
        /// </summary>
        public static Vector2 BoundsMin(this Camera camera) {
            return (Vector2)camera.transform.position - camera.Extents();
        }

        /// <summary>
        /// Returns the maximum X and Y coordinates of the camera boundaries.
        /// </summary>
        public static Vector2 BoundsMax(this Camera camera) {
            return (Vector2)camera.transform.position + camera.Extents();
        }

        /// <summary>
        /// Returns a Vector2 of the X and Y extents of the camera boundaries. (Half of the full width or height)
        /// </summary>
        public static Vector2 Extents(this Camera camera) {
            // Half width is half height times the screen aspect: size 5 at 1920×1080 gives (8.89,
            // 5). A perspective camera logs an error and returns zero, so both bounds collapse to
            // its position.
            if (camera.orthographic)
                return new Vector2(
                    camera.orthographicSize * Screen.width / Screen.height,
                    camera.orthographicSize);
            Debug.LogError("Camera is not orthographic!", camera);
            return Vector2.zero;
        }
    }
}
