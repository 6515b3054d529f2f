// The start: does the host's part that Unity's player does for the scripts of src/, on the stand-in of
// stubs/. It loads level 0 (Level.cs), then plays frames and delivers the player's input and the physics
// contacts, one typed command a line (README.md lists them), and prints what an object shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	// The object that the held left button went down on.
	private static GameObject pressed;
	// The commands that bring two colliders together, and the message that each sends.
	private static Dictionary<string, string> contacts = new Dictionary<string, string> {
		{ "enter", "OnTriggerEnter2D" }, { "stay", "OnTriggerStay2D" }, { "exit", "OnTriggerExit2D" }, { "hit", "OnCollisionEnter2D" }
	};

	public static void Main(string[] args){
		for(int i = 0; i + 1 < args.Length; i++){
			if(args[i] == "-screen-width"){
				Screen.width = int.Parse(args[i + 1]);
			}else if(args[i] == "-screen-height"){
				Screen.height = int.Parse(args[i + 1]);
			}
		}
		Level.Open();
		string line;
		while(!Application.quit && (line = Console.ReadLine()) != null){
			Command(line);
		}
	}

	public static void Command(string line){
		string[] words = line.Trim().Split(new[]{ ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		string[] pair = rest.Split(',');
		try{
			switch(words[0]){
				case "wait":
					for(int frames = (int)Math.Round(float.Parse(rest) / Time.deltaTime); frames > 0; frames--){
						Frame();
					}
					break;
				case "mouse":
					string[] xy = rest.Split(' ');
					Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
					break;
				case "press":
					pressed = Find(rest);
					Input.mouseButtons[0] = true;
					pressed.SendMessage("OnMouseDown");
					break;
				case "release":
					pressed?.SendMessage("OnMouseUp");
					pressed = null;
					Input.mouseButtons[0] = false;
					break;
				case "key":
					Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest));
					Frame();
					break;
				case "click":
					GameObject button = Find(rest);
					// A button whose image is off is not there to hit.
					if(button.GetComponent<Image>().enabled){
						Level.buttons[button]();
					}
					break;
				case "show":
					Show(Find(rest));
					break;
				case "":
					break;
				default:
					if(contacts.ContainsKey(words[0])){
						Contact(contacts[words[0]], Find(pair[0].Trim()), Find(pair[1].Trim()));
					}else{
						Console.WriteLine("unknown command: " + line);
					}
					break;
			}
		}catch(Exception e){
			Console.WriteLine("can't do '" + line + "': " + e.Message);
		}
	}

	// Finds an object by name, inactive ones too.
	private static GameObject Find(string name){
		GameObject found = Engine.objects.Find(o => o.name == name);
		if(found == null){
			throw new ArgumentException("no object named " + name);
		}
		return found;
	}

	// One frame, with the drag of a held button before the scripts' updates.
	private static void Frame(){
		pressed?.SendMessage("OnMouseDrag");
		Engine.Frame();
	}

	// A's collider meets B's: each hears of the other's, and so does the object of its nearest body above.
	private static void Contact(string message, GameObject a, GameObject b){
		Deliver(message, a, b.GetComponent<Collider2D>());
		Deliver(message, b, a.GetComponent<Collider2D>());
	}

	private static void Deliver(string message, GameObject to, Collider2D other){
		object value = message.StartsWith("OnCollision") ? new Collision2D { collider = other } : other;
		to.SendMessage(message, value);
		Transform body = to.transform;
		while(body != null && body.GetComponent<Rigidbody2D>() == null){
			body = body.parent;
		}
		if(body != null && body != to.transform){
			body.gameObject.SendMessage(message, value);
		}
	}

	// As the inspector's debug view: every component's fields, private ones too.
	private static void Show(GameObject shown){
		Console.WriteLine(shown.name + ": active " + shown.activeSelf + ", position " + shown.transform.position + ", scale " + shown.transform.localScale);
		foreach(Component component in shown.components.Where(c => !(c is Transform))){
			List<string> fields = new List<string>();
			for(Type type = component.GetType(); type != typeof(Component); type = type.BaseType){
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					fields.Add(field.Name + " " + Text(field.GetValue(component)));
				}
			}
			Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", fields));
		}
	}

	private static string Text(object value){
		if(value == null){
			return "none";
		}
		if(value is IEnumerable && !(value is string) && !(value is UnityEngine.Object)){
			return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Text)) + "]";
		}
		return value.ToString();
	}
}
