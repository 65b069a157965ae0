// Stand-in for Unity 4's built-in components (renderers, GUI elements, animation, audio, particles):
// they keep their state for the scripts and the console's screen lines; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}

	public class MeshRenderer : Renderer {}

	public class Material {
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Texture mainTexture;
		public Color color = Color.white;

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) {
			Vector2 offset;
			return offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
		}
	}

	public class GUIElement : Behaviour {}

	public class GUITexture : GUIElement {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUIText : GUIElement {
		public string text;
		public Color color = Color.white;
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AnimationState {
		public float speed = 1f;
	}

	// Keeps the clip last played.
	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string name] {
			get {
				AnimationState state;
				if (!states.TryGetValue(name, out state)) {
					states[name] = state = new AnimationState();
				}
				return state;
			}
		}

		public bool Play(string animation) {
			playing = animation;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { playing = animation; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public struct AnimatorStateInfo {
		public int nameHash;
	}

	// Keeps its parameters and a current state, which Play sets; no state machine runs.
	public class Animator : Behaviour {
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		int stateHash;

		public static int StringToHash(string name) {
			unchecked {
				int hash = (int)2166136261;
				foreach (char c in name) {
					hash = (hash ^ c) * 16777619;
				}
				return hash;
			}
		}

		public void SetBool(int id, bool value) { bools[id] = value; }
		public bool GetBool(int id) { bool value; return bools.TryGetValue(id, out value) && value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = stateHash }; }

		// A bare state name is taken as a state of the base layer.
		public void Play(string stateName) {
			stateHash = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
		}
	}

	// A clip played is a line "sound CLIP" on the console; a disabled source plays nothing.
	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play() {
			if (enabled) {
				Engine.Sound(clip);
			}
		}

		public void PlayOneShot(AudioClip clip) {
			if (enabled) {
				Engine.Sound(clip);
			}
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Engine.Sound(clip); }
	}

	public class ParticleEmitter : Component {
		public bool emit = true;
	}

	public class Collider : Component {}
}
