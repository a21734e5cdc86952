/*
 * Scales the camera's orthographic drawing height by 1.414, the same factor AreaManager applies to
 * area height.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Cydevex {
	public static class CameraExtensions {
		public static Vector2 GetImprovedSize(this Camera camera) {
			Vector2 size = (Vector2)camera.GetOrtographicDrawingSize();
			return new Vector2(size.x, 1.414f * size.y);
		}
	}
}
