/*
 * Orthographic camera sizing: the drawn area is twice orthographicSize high and height times
 * aspect wide. The size for a wanted width is width / aspect / 2, e.g. width 16 at aspect 16/9
 * gives 4.5. A null camera gives a zero vector.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class CameraExtensions
    {
        public static Vector3 GetOrtographicDrawingSize (this Camera camera)
        {
            if (camera != null)
            {
                float height = camera.orthographicSize * 2.0f;
                float width = height * camera.aspect;
                return new Vector3 (width, height);
            }
            return new Vector3 ();
        }

        public static float GetOrtographicSizeByCameraWidth (this Camera camera, float cameraWidth)
        {
            var newWidth = cameraWidth;
            var newHeight = newWidth / camera.aspect;
            return GetOrtographicSizeByCameraHeight (newHeight);
        }

        public static float GetOrtographicSizeByCameraHeight (float cameraHeight)
        {
            return cameraHeight / 2.0f;
        }

    }
}
