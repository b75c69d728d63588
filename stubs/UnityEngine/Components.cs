// Stand-in for the Unity engine's built-in components and assets (not the real engine). Nothing
// is drawn, heard or simulated: each keeps what it is told, for the scripts and tests to read.
using System;

namespace UnityEngine {
	/// <summary>
	/// Orthographic, 10 units high, over a screen of 800 by 600 pixels.
	/// </summary>
	public class Camera : Behaviour {
		const float HalfHeight = 5f;
		const float Width = 800f, Height = 600f;
		const float HalfWidth = HalfHeight * Width / Height;

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2 * HalfWidth) + 0.5f, local.y / (2 * HalfHeight) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 local = new Vector3((position.x / Width - 0.5f) * 2 * HalfWidth, (position.y / Height - 0.5f) * 2 * HalfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class BoxCollider2D : Behaviour {
		public Vector2 size = new Vector2(1, 1);

		public Bounds bounds {
			get { return new Bounds(transform.position, new Vector3(size.x, size.y, 0)); }
		}
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public bool enableEmission = true;
		int _particleCount;

		/// <summary>
		/// Every particle emitted so far; none dies.
		/// </summary>
		public int particleCount { get { return _particleCount; } }

		public void Emit(int count) {
			_particleCount += count;
		}
	}

	public class Animation : Behaviour {
		public bool Play() {
			return true;
		}
	}

	public class Animator : Behaviour {
		public float speed = 1;
	}

	public class AudioSource : Behaviour {
		public bool mute;
		public float pitch = 1;
		bool _isPlaying;

		public bool isPlaying { get { return _isPlaying; } }

		public void Play() {
			_isPlaying = true;
		}
	}

	/// <summary>
	/// Keeps the forces added to it; nothing moves.
	/// </summary>
	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 force, torque;

		public void AddForce(Vector3 f) {
			force += f;
		}

		public void AddTorque(Vector3 t) {
			torque += t;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool _ownMaterials;

		/// <summary>
		/// On first use the renderer gets its own copies of its materials.
		/// </summary>
		public Material[] materials {
			get {
				if (!_ownMaterials) {
					_ownMaterials = true;
					Material[] copies = new Material[sharedMaterials.Length];
					for (int i = 0; i < copies.Length; i++) {
						copies[i] = new Material(sharedMaterials[i]);
					}
					sharedMaterials = copies;
				}
				return sharedMaterials;
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component {
		public string text;
		public Color color = Color.white;
	}

	public class Material : Object {
		public Texture mainTexture;

		public Material(string name) {
			this.name = name;
		}

		public Material(Material source) {
			name = source.name + " (Instance)";
			mainTexture = source.mainTexture;
		}
	}

	public class Texture : Object {
		public Texture(string name) {
			this.name = name;
		}
	}

	public class Sprite : Object {
		public Sprite(string name) {
			this.name = name;
		}
	}
}
