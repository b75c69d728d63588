// Stand-in for the Unity engine's UI (not the real engine): graphics keep their text, fill and
// sprite; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public struct UIVertex {
		public Vector3 position;
		public Color32 color;
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text;
	}

	public class Image : MonoBehaviour {
		public float fillAmount = 1;
		public Sprite sprite;
	}

	/// <summary>
	/// The renderer hands a graphic's vertices to ModifyVertices.
	/// </summary>
	public abstract class BaseVertexEffect : MonoBehaviour {
		public abstract void ModifyVertices(List<UIVertex> verts);

		public bool IsActive() {
			return enabled && gameObject.activeInHierarchy;
		}
	}
}
