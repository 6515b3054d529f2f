// Level 0, built in code in place of the saved scene: the objects that the scripts look up by name, with
// their components and fields set as the scene would set them, and blank placeholder sprites.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene by hand as entries of Engine.objects. Because Open registers Build as the
/// level, every reload rebuilds it from nothing. The buttons map holds only the button objects of
/// the current build.
/// </summary>
public static class Level {
	// The UI buttons and what the scene wires them to.
	public static Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

	// Sets up the project, loads level 0 and plays its first frame.
	public static void Open(){
		// Set before the level is built, since the edit-mode frame at the end of Build already
		// runs [ExecuteInEditMode] scripts; from then on LayerMask.NameToLayer("Rope") gives 8
		// rather than -1.
		LayerMask.layers[8] = "Rope";
		Engine.level = Build;
		// Called outside a frame, so the load happens at once: objects, coroutines and tweens are
		// dropped, then the delegate just registered runs Build.
		Engine.Load();
		// Build leaves isPlaying true, so this is a playing frame: scripts not run by the
		// edit-mode frame get Awake and Start, then every live one gets FixedUpdate and Update.
		Engine.Frame();
	}

	private static void Build(){
		// Keys from an earlier build are dropped objects and their handlers belong to dropped
		// scripts, so they go before the new ones are added.
		buttons.Clear();
		Transform[] cameraPositions = new Transform[4];
		for(int i = 0; i < 3; i++){
			// i = 0, 1 and 2 give x = 0, 140 and 280, one position per section; the menu's
			// position follows as index 3.
			cameraPositions[i] = Make("Camera Positions Part (" + (i + 1) + ")", null, 140f * i, 0f);
		}
		cameraPositions[3] = Make("Camera Position Menu", null, 0f, 90f);
		foreach(Transform position in cameraPositions){
			position.localPosition += new Vector3(0f, 0f, -10f);
		}
		Transform cam = Make("Main Camera", null, 0f, 0f);
		cam.gameObject.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera>();
		CameraMovement movement = cam.gameObject.AddComponent<CameraMovement>();
		movement.cameraPositions = cameraPositions;
		// As a child of the camera it stays 70 units left of wherever the camera moves, since a
		// world position adds the parent's.
		Add<BoxCollider2D>("Wall Last Section", cam, -70f, 0f);

		Transform guitar = Make("Guitar", null, -20f, -20f);
		guitar.gameObject.AddComponent<Animator>();
		// The stub's AddComponent gives the object a Rigidbody2D before this first joint, and the
		// next joints reuse it, so the guitar has one body. Program's contact commands also
		// forward a child collider's messages to the nearest object with a body, so hits on
		// "gitarre" or a leg reach the Guitar script.
		guitar.gameObject.AddComponent<SpringJoint2D>();
		guitar.gameObject.AddComponent<HingeJoint2D>();
		guitar.gameObject.AddComponent<DistanceJoint2D>();
		Guitar script = guitar.gameObject.AddComponent<Guitar>();
		script.countdownStart = 5;
		// Four blank sprites named "guitar 0" to "guitar 3" and three named "face 0" to "face 2";
		// index 0 of each is shown first.
		script.damageSprite = Blanks("guitar", 4);
		script.faceSprite = Blanks("face", 3);
		script.damageParticles = Add<ParticleSystem>("Damage Particles", guitar, 0f, 0f);
		script.plugInSound = Add<AudioSource>("Plug In Sound", guitar, 0f, 0f);
		script.plugOutSound = Add<AudioSource>("Plug Out Sound", guitar, 0f, 0f);
		script.guitarNormalSound = Add<AudioSource>("Guitar Sound", guitar, 0f, 0f);
		script.guitarNormalSound.Play();
		script.guitarDestroyedSound1 = Add<AudioSource>("Guitar Destroyed Sound 1", guitar, 0f, 0f);
		script.guitarDestroyedSound2 = Add<AudioSource>("Guitar Destroyed Sound 2", guitar, 0f, 0f);
		script.guitarDestroyedSound3 = Add<AudioSource>("Guitar Destroyed Sound 3", guitar, 0f, 0f);
		script.hitSound1 = Add<AudioSource>("Hit Sound 1", guitar, 0f, 0f);
		script.hitSound2 = Add<AudioSource>("Hit Sound 2", guitar, 0f, 0f);
		script.hitSound3 = Add<AudioSource>("Hit Sound 3", guitar, 0f, 0f);
		Transform body = Add<BoxCollider2D>("gitarre", guitar, 0f, 0f).transform;
		Add<SpriteRenderer>("guitar sprite", body, 0f, 0f).sprite = script.damageSprite[0];
		Add<SpriteRenderer>("Guitar Face", body, 0f, 2f).sprite = script.faceSprite[0];
		Add<SpriteRenderer>("Guitar Face Unconscious", body, 0f, 2f).enabled = false;
		Make("Guitar Jack", body, -4f, 0f);
		Make("Guitar Jack In", body, -3f, 0f);
		Add<BoxCollider2D>("guitar_leg", body, -1f, -5f);
		Add<BoxCollider2D>("guitar_leg (1)", body, 1f, -5f);

		Transform amps = Add<Amp>("Amps", null, 0f, 0f).transform;
		for(int i = 0; i < 2; i++){
			// i = 0 puts Amp 1 at (-50, -25) and i = 1 puts Amp 2 at (40, -25); each jack sits 5
			// above, at (-50, -20) and (40, -20).
			Transform jack = Make("Jack", Add<BoxCollider2D>("Amp " + (i + 1), amps, 90f * i - 50f, -25f).transform, 0f, 5f);
			Add<SpriteRenderer>("Jack Highlight", jack, 0f, 0f).gameObject.tag = "AmpHighlight";
		}

		// The cable, its plug in the first amp's jack.
		Rope2D rope = Add<Rope2D>("Cable", null, 0f, 0f);
		rope.attachedObject = guitar;
		rope.useSpringToGrab = true;
		// With the cable at the origin the plug is at world (-49, -20), so its "Plug Target"
		// child, one unit left, lands exactly on the first jack at (-50, -20).
		Transform plug = Make("Start", rope.transform, -49f, -20f);
		// Because of this body, contacts with the "Plug Sensor" child are forwarded to this object
		// too.
		plug.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		plug.gameObject.AddComponent<BoxCollider2D>();
		DragPlug drag = plug.gameObject.AddComponent<DragPlug>();
		drag.pluggedIn = new Sprite { name = "plug in" };
		drag.pluggedOut = new Sprite { name = "plug out" };
		plug.gameObject.AddComponent<SpriteRenderer>().sprite = drag.pluggedIn;
		Make("Plug Target", plug, -1f, 0f);
		Add<BoxCollider2D>("Plug Sensor", plug, 0f, 0f).gameObject.AddComponent<DontPushThroughWalls>();
		Add<LineRenderer>("Line Renderer", rope.transform, 0f, 0f);
		Add<BoxCollider2D>("Wall", null, -65f, -20f);

		// The UI.
		Image energyBar = Add<Image>("Energy Bar", null, 0f, 0f);
		energyBar.enabled = false;
		energyBar.gameObject.AddComponent<EnergyBar>();
		Add<Image>("Bar", energyBar.transform, 0f, 0f).enabled = false;
		Transform menu = Add<Menu>("Menu", null, 0f, 0f).transform;
		Add<Image>("Title", menu, 0f, 0f);
		Add<Image>("Credits", menu, 0f, 0f);
		Image startGame = Add<Image>("Start Game", menu, 0f, 0f);
		buttons[startGame.gameObject] = () => {
			menu.GetComponent<Menu>().disableMenu();
			movement.moveToGameStart();
		};
		Add<Image>("Game Over", null, 0f, 0f).enabled = false;
		Image restart = Add<Image>("Restart", null, 0f, 0f);
		// The host's click command ignores a button whose image is off, so Restart does nothing
		// until a script turns its image on.
		restart.enabled = false;

		// The goal.
		GameLogic logic = Add<BoxCollider2D>("Game Logic", null, 300f, -20f).gameObject.AddComponent<GameLogic>();
		logic.winCam = Add<Camera>("Win Camera", null, 300f, 0f).transform;
		logic.winCam.gameObject.SetActive(false);
		logic.person = Add<SpriteRenderer>("Person", null, 310f, -20f).transform;
		logic.guitar = guitar;
		logic.winSound = Add<AudioSource>("Win Sound", logic.transform, 0f, 0f);
		logic.tryAgainButton = Add<Image>("Try Again", null, 0f, 0f);
		logic.tryAgainButton.enabled = false;
		buttons[restart.gameObject] = logic.restartGame;
		buttons[logic.tryAgainButton.gameObject] = logic.restartGameComplete;

		// The sound wall and the fuse box that breaks it.
		Soundwall wall = Add<Soundwall>("Soundwaves", null, 150f, 0f);
		wall.NoiseSound = Add<AudioSource>("Noise Sound", wall.transform, 0f, 0f);
		wall.NoiseSound.Play();
		wall.destroyFuseBox = Add<AudioSource>("Fuse Box Sound", wall.transform, 0f, 0f);
		Add<BoxCollider2D>("SoundWall", wall.transform, 0f, 0f);
		Add<AreaEffector2D>("SoundPush", wall.transform, -5f, 0f);
		for(int i = 1; i <= 3; i++){
			Add<SpriteRenderer>("Soundwave " + i, wall.transform, 0f, 10f * i - 30f).gameObject.AddComponent<Soundwave>();
		}
		Add<BoxCollider2D>("Fuse Box", null, 130f, -25f).gameObject.AddComponent<FuseBox>().gameObject.AddComponent<Animator>();
		for(int i = 1; i < 3; i++){
			// i = 1 and 2 give x = 70 and 210, halfway between neighbouring camera positions.
			Add<BoxCollider2D>("Next Section " + i, null, 140f * i - 70f, 0f).gameObject.AddComponent<TriggerNextSection>();
		}

		Transform parallax = Add<Parallax>("Parallax", null, 0f, 0f).transform;
		Add<SpriteRenderer>("Background Back", parallax, 0f, 0f);
		Add<SpriteRenderer>("Background Middle", parallax, 0f, 0f);
		Transform crowd = Add<Crowd>("Crowd", null, 0f, -38f).transform;
		for(int i = 1; i <= 3; i++){
			Add<SpriteRenderer>("Row " + i, crowd, 0f, -2f * i);
		}
		Add<GameInput>("Game Input", null, 0f, 0f);

		// The cable's segments, made as the editor made them before the scene was saved.
		Application.isPlaying = false;
		// With isPlaying false, only [ExecuteInEditMode] behaviours get Awake, Start and Update
		// here. FixedUpdate is skipped, time does not advance, and coroutines and tweens wait.
		// Those behaviours are marked as woken and started, so later frames do not repeat their
		// Awake and Start.
		Engine.Frame();
		Application.isPlaying = true;
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are taken relative to the parent; z is
	/// always 0.
	/// </summary>
	private static Transform Make(string name, Transform parent, float x, float y){
		Transform made = new GameObject(name).transform;
		made.parent = parent;
		made.localPosition = new Vector3(x, y, 0f);
		return made;
	}

	private static T Add<T>(string name, Transform parent, float x, float y) where T : Component, new(){
		return Make(name, parent, x, y).gameObject.AddComponent<T>();
	}

	private static Sprite[] Blanks(string name, int count){
		Sprite[] sprites = new Sprite[count];
		for(int i = 0; i < count; i++){
			sprites[i] = new Sprite { name = name + " " + i };
		}
		return sprites;
	}
}
