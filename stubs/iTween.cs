// A small working replacement for the iTween tween library, not iTween itself, written from what src/
// calls: tweens of position, scale and values that advance with the frames of the engine's stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween {

	public enum EaseType { linear, easeInOutSine, easeInSine, easeInOutCubic, easeOutElastic, easeInOutCirc }

	public enum LoopType { none, loop, pingPong }

	private class Tween {
		public GameObject target;
		public string name;
		public string oncomplete;
		public float time;
		public float elapsed;
		public EaseType ease;
		public LoopType loop;
		public bool back;
		// Takes the eased fraction, 1 at the end.
		public Action<float> apply;
	}

	private static List<Tween> tweens = new List<Tween>();
	private static System.Random random = new System.Random();

	public static Hashtable Hash(params object[] args){
		Hashtable hash = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2){
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args){
		Transform position = args["position"] as Transform;
		Move(target, args, position == null ? (Vector3)args["position"] : position.position);
	}

	public static void MoveBy(GameObject target, Hashtable args){
		Move(target, args, target.transform.position + (Vector3)args["amount"]);
	}

	private static void Move(GameObject target, Hashtable args, Vector3 to){
		Vector3 from = target.transform.position;
		Add(target, args, Vector3.Distance(from, to), p => target.transform.position = Lerp(from, to, p));
	}

	public static void ScaleTo(GameObject target, Hashtable args){
		Vector3 from = target.transform.localScale;
		Vector3 to = (Vector3)args["scale"];
		Add(target, args, Vector3.Distance(from, to), p => target.transform.localScale = Lerp(from, to, p));
	}

	// Shakes by a random part of amount that fades out, and ends on the scale it began with.
	public static void ShakeScale(GameObject target, Hashtable args){
		Vector3 from = target.transform.localScale;
		Vector3 amount = (Vector3)args["amount"];
		Add(target, args, 0f, p => target.transform.localScale = from + new Vector3(Shake(amount.x), Shake(amount.y), Shake(amount.z)) * (1f - p));
	}

	// Sends "onupdate" by name to the target with each step's value.
	public static void ValueTo(GameObject target, Hashtable args){
		string onupdate = (string)args["onupdate"];
		if(args["from"] is Color){
			Color a = (Color)args["from"];
			Color b = (Color)args["to"];
			Add(target, args, 0f, p => target.SendMessage(onupdate, p == 1f ? b : new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p)));
		}else{
			float a = Convert.ToSingle(args["from"]);
			float b = Convert.ToSingle(args["to"]);
			Add(target, args, Math.Abs(b - a), p => target.SendMessage(onupdate, p == 1f ? b : a + (b - a) * p));
		}
	}

	public static void Stop(){
		tweens.Clear();
	}

	public static void StopByName(string name){
		tweens.RemoveAll(tween => tween.name == name);
	}

	// The length comes from "time", or from "speed" over the distance to go.
	private static void Add(GameObject target, Hashtable args, float distance, Action<float> apply){
		// With neither "time" nor "speed" the length is 0, so the tween ends on its first step,
		// and a missing "easetype" gives linear; iTween itself falls back to one second and
		// easeOutExpo.
		tweens.Add(new Tween {
			target = target,
			name = (string)args["name"],
			oncomplete = (string)args["oncomplete"],
			time = args.ContainsKey("speed") ? distance / Convert.ToSingle(args["speed"]) : Convert.ToSingle(args["time"]),
			ease = (args["easetype"] as EaseType?) ?? EaseType.linear,
			loop = (args["looptype"] as LoopType?) ?? LoopType.none,
			apply = apply
		});
	}

	// One frame of every running tween; called by the engine.
	internal static void Step(){
		foreach(Tween tween in tweens.ToArray()){
			if(!tweens.Contains(tween) || !tween.target.activeInHierarchy){
				continue;
			}
			tween.elapsed += Time.deltaTime;
			float done = Engine.Reached(tween.elapsed, tween.time) ? 1f : tween.elapsed / tween.time;
			float at = tween.back ? 1f - done : done;
			tween.apply(at == 1f ? 1f : Ease(tween.ease, at));
			if(done < 1f){
				continue;
			}
			if(tween.loop == LoopType.none){
				tweens.Remove(tween);
				if(tween.oncomplete != null){
					tween.target.SendMessage(tween.oncomplete);
				}
			}else{
				tween.elapsed = 0f;
				tween.back = tween.loop == LoopType.pingPong && !tween.back;
			}
		}
	}

	private static float Ease(EaseType ease, float t){
		switch(ease){
			case EaseType.easeInOutSine:
				return (float)(1 - Math.Cos(Math.PI * t)) / 2f;
			case EaseType.easeInSine:
				return (float)(1 - Math.Cos(Math.PI * t / 2));
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2 - 2 * t, 3) / 2f;
			case EaseType.easeOutElastic:
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3) + 1);
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (float)(1 - Math.Sqrt(1 - 4 * t * t)) / 2f : (float)(Math.Sqrt(1 - Math.Pow(2 - 2 * t, 2)) + 1) / 2f;
			default:
				return t;
		}
	}

	private static Vector3 Lerp(Vector3 from, Vector3 to, float p){
		return p == 1f ? to : from + (to - from) * p;
	}

	private static float Shake(float amount){
		return amount * (float)(random.NextDouble() * 2 - 1);
	}
}
