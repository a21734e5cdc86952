// Stand-in for Unity's UI and EventSystems packages: the components the game reads and sets, with their state only.
namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return gameObject.EnsureRectTransform(); } }
	}
	public class Image : Graphic {
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
		public FillMethod fillMethod { get; set; }
		public Type type { get; set; }
	}
	public class Text : Graphic { public string text { get; set; } = ""; }
	public class Button : MonoBehaviour { }
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour { public static EventSystem current { get; set; } }
}
