// A plain stand-in for the Unity engine, not Unity itself: only the types and members that src/ calls,
// each doing the plain real thing. Engine is the host's side of it: it plays frames and loads the level
// that the host registers. Transforms compose by translation only; nothing is rendered or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		// Builds level 0; set by the host.
		public static Action level;
		private static float time;

		static List<(MonoBehaviour owner, IEnumerator steps, float resume)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static bool inFrame;
		static bool reload;

		// Plays one frame of Time.deltaTime.
		public static void Frame(){
			inFrame = true;
			foreach(MonoBehaviour behaviour in Live()){
				if(!behaviour.awoken){
					behaviour.awoken = true;
					Send(behaviour, "Awake");
				}
			}
			foreach(MonoBehaviour behaviour in Live()){
				if(!behaviour.started){
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame here, where Unity runs it once for each
			// fixed step that fits, which may be zero or several times in a frame.
			if(Application.isPlaying){
				time += Time.deltaTime;
				foreach(MonoBehaviour behaviour in Live()){
					Send(behaviour, "FixedUpdate");
				}
			}
			foreach(MonoBehaviour behaviour in Live()){
				Send(behaviour, "Update");
			}
			if(Application.isPlaying){
				iTween.Step();
				foreach(var routine in routines.ToList()){
					if(Reached(time, routine.resume)){
						routines.Remove(routine);
						Run(routine.owner, routine.steps);
					}
				}
			}
			Input.keysDown.Clear();
			inFrame = false;
			if(reload){
				Load();
			}
		}

		// Drops every loaded object and builds level 0 again; called within a frame, at its end.
		public static void Load(){
			reload = inFrame;
			if(reload){
				return;
			}
			objects.Clear();
			routines.Clear();
			iTween.Stop();
			level();
		}

		// Calls a message by name, private ones too; a message that the script lacks is skipped.
		public static object Send(MonoBehaviour behaviour, string method, object value = null){
			MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(info == null){
				return null;
			}
			try{
				return info.Invoke(behaviour, info.GetParameters().Length == 0 ? null : new[]{ value });
			}catch(TargetInvocationException e){
				// As in Unity, a script's exception is logged and play goes on.
				Debug.Log(e.InnerException);
				return null;
			}
		}

		// Whether a time has come, with a little slack, as frame times summed up in floats fall short.
		internal static bool Reached(float now, float due){
			return now + 0.001f >= due;
		}

		internal static void Run(MonoBehaviour owner, IEnumerator steps){
			if(steps.MoveNext()){
				WaitForSeconds wait = steps.Current as WaitForSeconds;
				// A routine yielding null, or a wait of at most 0.001 s, started from any message
				// of this frame resumes in this same frame, as the routine list is checked after
				// the updates; in Unity it resumes on a later frame.
				routines.Add((owner, steps, time + (wait == null ? 0f : wait.seconds)));
			}
		}

		// The behaviours that get messages now: in edit mode only [ExecuteInEditMode] ones.
		static IEnumerable<MonoBehaviour> Live(){
			foreach(MonoBehaviour behaviour in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()){
				if(behaviour.enabled && behaviour.gameObject.activeInHierarchy
				   && (Application.isPlaying || behaviour.GetType().IsDefined(typeof(ExecuteInEditMode), false))){
					yield return behaviour;
				}
			}
		}
	}

	public class Object {
		public virtual string name { get; set; }

		public static void DestroyImmediate(Object obj){
			// Only a GameObject can be passed here, since a component throws on the cast, and no
			// OnDestroy is sent; Unity can destroy a component alone and sends OnDestroy.
			Transform transform = ((GameObject)obj).transform;
			transform.parent = null;
			foreach(Transform part in transform.GetComponentsInChildren<Transform>()){
				Engine.objects.Remove(part.gameObject);
			}
		}

		public override string ToString(){
			return name;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name){
			return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value){
			// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new(){
			// A joint requires a body, which Unity adds with it.
			if(typeof(AnchoredJoint2D).IsAssignableFrom(typeof(T)) && GetComponent<Rigidbody2D>() == null){
				AddComponent<Rigidbody2D>();
			}
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>(){
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Messages reach an inactive object here too, whereas Unity sends no message to an
		/// inactive object.
		/// </summary>
		public void SendMessage(string methodName, object value = null){
			foreach(MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()){
				Engine.Send(behaviour, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		/// <summary>
		/// Only the getter is overridden, so setting a component's name writes a field this getter
		/// never reads, whereas Unity renames the game object.
		/// </summary>
		public override string name {
			get { return gameObject.name; }
		}

		public bool CompareTag(string tag){
			return gameObject.tag == tag;
		}

		public T GetComponent<T>(){
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(){
			List<T> result = new List<T>();
			GetComponentsInChildren(result);
			return result.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> result){
			result.AddRange(gameObject.components.OfType<T>());
			foreach(Transform child in transform){
				child.GetComponentsInChildren(result);
			}
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(string methodName){
			Engine.Run(this, (IEnumerator)Engine.Send(this, methodName));
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds(float seconds){
			this.seconds = seconds;
		}
	}

	public class ExecuteInEditMode : Attribute {
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 eulerAngles;
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Setting the parent keeps the world position.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
				position = world;
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index){
			return children[index];
		}

		/// <summary>
		/// Only a direct child with exactly this name is found, whereas Unity also accepts a path
		/// such as "a/b".
		/// </summary>
		public Transform Find(string name){
			return children.Find(child => child.name == name);
		}

		public Vector3 InverseTransformPoint(Vector3 point){
			return point - position;
		}

		public IEnumerator GetEnumerator(){
			return children.GetEnumerator();
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main {
			get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		// Orthographic, looking along +z: the screen's centre is the camera's position.
		public Vector3 ScreenToWorldPoint(Vector3 point){
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 at = transform.position;
			return new Vector3(at.x + (point.x - Screen.width / 2f) * unit, at.y + (point.y - Screen.height / 2f) * unit, at.z + point.z);
		}
	}

	// The screen's size in pixels; set by the host.
	public static class Screen {
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Time {
		public static float deltaTime = 0.02f;
	}

	public static class Application {
		public static bool isPlaying;
		// Set when the player quits.
		public static bool quit;

		/// <summary>
		/// The index is ignored: every call reloads level 0.
		/// </summary>
		public static void LoadLevel(int index){
			Engine.Load();
		}

		public static void Quit(){
			quit = true;
		}
	}

	public enum KeyCode { F5, Escape }

	// Its state is set by the host.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool[] mouseButtons = new bool[3];
		public static List<KeyCode> keysDown = new List<KeyCode>();

		public static bool GetMouseButton(int button){
			return mouseButtons[button];
		}

		public static bool GetKeyDown(KeyCode key){
			return keysDown.Contains(key);
		}
	}

	public static class Debug {
		public static void Log(object message){
			Console.Error.WriteLine(message);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static int Range(int min, int max){
			return random.Next(min, max);
		}
	}

	public static class Mathf {
		public static int FloorToInt(float f){
			return (int)Math.Floor(f);
		}

		public static int Min(int a, int b){
			return Math.Min(a, b);
		}
	}

	// The layers' names by index; set up by the host as the project's settings would.
	public static class LayerMask {
		public static string[] layers = new string[32];

		public static int NameToLayer(string layerName){
			return Array.IndexOf(layers, layerName);
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}

		public static Vector2 up {
			get { return new Vector2(0f, 1f); }
		}

		public static Vector2 right {
			get { return new Vector2(1f, 0f); }
		}

		public float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public static float Distance(Vector2 a, Vector2 b){
			return new Vector2(a.x - b.x, a.y - b.y).magnitude;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b){
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator *(Vector2 a, float d){
			return new Vector2(a.x * d, a.y * d);
		}

		// Both conversions stand here: declared on both structs they would be ambiguous.
		public static implicit operator Vector2(Vector3 v){
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v){
			return new Vector3(v.x, v.y, 0f);
		}

		public override string ToString(){
			return "(" + x + ", " + y + ")";
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static float Distance(Vector3 a, Vector3 b){
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b){
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b){
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d){
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a){
			return a * d;
		}

		public static Vector3 operator /(Vector3 a, float d){
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		public override string ToString(){
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString(){
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}
}
