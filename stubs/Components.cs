// Part of the plain stand-in for the Unity engine: 2D physics with no simulation (the host delivers the
// contacts), and the sprite, sound, particle, line and UI components, each keeping its state as plain values.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum ForceMode2D { Force, Impulse }

	public enum RigidbodyInterpolation2D { None, Interpolate }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyInterpolation2D interpolation;

		public void AddForce(Vector2 force, ForceMode2D mode){
			velocity = velocity + force * Change(mode);
		}

		public void AddTorque(float torque, ForceMode2D mode){
			angularVelocity += torque * Change(mode);
		}

		// A force acts over one frame, an impulse at once.
		private float Change(ForceMode2D mode){
			return (mode == ForceMode2D.Force ? Time.deltaTime : 1f) / mass;
		}
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		public PhysicsMaterial2D sharedMaterial;
	}

	public class PhysicsMaterial2D : Object {
	}

	public class Collision2D {
		// The other collider.
		public Collider2D collider;
	}

	public class AreaEffector2D : Behaviour {
	}

	public class AnchoredJoint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	public class SpringJoint2D : AnchoredJoint2D {
		public float distance = 1f;
		public float frequency = 1f;
	}

	public class HingeJoint2D : AnchoredJoint2D {
	}

	public class DistanceJoint2D : AnchoredJoint2D {
		public float distance = 1f;
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Animator : Behaviour {
		public float speed = 1f;
		public List<string> triggers = new List<string>();

		/// <summary>
		/// Only records the name; no controller runs in this stub, unlike Unity's Animator, where a
		/// trigger drives state transitions.
		/// </summary>
		public void SetTrigger(string name){
			triggers.Add(name);
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;

		/// <summary>
		/// Only sets the flag: no clip plays, and the flag stays set until Stop, where Unity clears
		/// it when a clip ends.
		/// </summary>
		public void Play(){
			isPlaying = true;
		}

		public void Stop(){
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component {
		public int emitted;

		public void Emit(int count){
			emitted += count;
		}
	}

	public class LineRenderer : Behaviour {
		public Vector3[] positions = new Vector3[0];
		public string sortingLayerName;

		public void SetVertexCount(int count){
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position){
			positions[index] = position;
		}
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
	}
}
