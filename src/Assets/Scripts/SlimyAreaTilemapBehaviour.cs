using UnityEngine;

/// <summary>
/// Upscales a vertical swamp ground (Y->Z) so it forms an 45°angle triangle.
/// </summary>
public class SlimyAreaTilemapBehaviour : MonoBehaviour {

	[Range(0.5f, 1f)]
	[SerializeField]
	float _scale = 1f;

	/// <summary>
	/// OnValidate runs in the editor, so the scale is set at edit time and not recomputed at
	/// runtime.
	/// </summary>
	void OnValidate() {
		// 1.4142 is about √2, the diagonal of a unit square; with _scale 0.5 this gives (0.5,
		// 0.7071, 0.5).
		this.transform.localScale = new Vector3(1, 1.4142f, 1) * this._scale;
	}
}
