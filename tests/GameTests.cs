/*
 * Drives one level through typed command lines and checks the scene that results, finding objects
 * by name and reading their components, positions and sounds. xUnit builds a new instance for each
 * fact, so the constructor opens a fresh level before every test. Each test then feeds commands to
 * Program.Command through Play, strictly in the order given, so a press, a mouse move and a wait
 * act as one gesture. Screen size and Application.quit are static, so tests that change them set
 * them back or reset them before asserting.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's level afresh and plays it with the example's typed input.
public class GameTests {

	/// <summary>
	/// The release line is played before Level.Open, so the level opens after it and not before it.
	/// </summary>
	public GameTests(){
		Play("release");
		Level.Open();
	}

	/// <summary>
	/// Lines run one after another, and later lines see the state that earlier ones left. Calling
	/// this with no lines does nothing.
	/// </summary>
	private static void Play(params string[] lines){
		foreach(string line in lines){
			Program.Command(line);
		}
	}

	/// <summary>
	/// Matching is exact, including spaces and suffixes such as "(1)". If two objects share a name,
	/// only the first one found is ever returned.
	/// </summary>
	private static GameObject Get(string name){
		return Engine.objects.Find(o => o.name == name);
	}

	private static T Get<T>(string name){
		return Get(name).GetComponent<T>();
	}

	private static Vector3 At(string name){
		return Get(name).transform.position;
	}

	/// <summary>
	/// Each axis is rounded to three decimal places before it is compared, so 1.2344 and 1.2341
	/// both become 1.234 and pass.
	/// </summary>
	private static void Near(Vector3 expected, Vector3 actual){
		Assert.Equal(expected.x, actual.x, 3);
		Assert.Equal(expected.y, actual.y, 3);
		Assert.Equal(expected.z, actual.z, 3);
	}

	private static Vector3 MouseInWorld(float x, float y){
		// A depth of 10 places the point in front of the camera, and it turns screen pixels into
		// the world point the plug is expected to follow.
		return Camera.main.ScreenToWorldPoint(new Vector3(x, y, 10f));
	}

	[Fact]
	public void TheLevelOpensInTheMenu(){
		Near(At("Camera Position Menu"), At("Main Camera"));
		Assert.True(Get<Image>("Title").enabled && Get<Image>("Start Game").enabled && Get<Image>("Credits").enabled);
		Assert.False(Get<Image>("Energy Bar").enabled);
	}

	[Fact]
	public void StartGameMovesToTheFirstSection(){
		Play("click Start Game");
		Assert.False(Get<Image>("Title").enabled || Get<Image>("Start Game").enabled || Get<Image>("Credits").enabled);
		Assert.True(Get<Image>("Energy Bar").enabled && Get<Image>("Bar").enabled);
		// After one second the camera is between its stops, with y between 1 and 89, and the
		// last-section wall stays off until the camera arrives.
		Play("wait 1");
		Assert.False(Get<BoxCollider2D>("Wall Last Section").enabled);
		Assert.InRange(At("Main Camera").y, 1f, 89f);
		Play("wait 1");
		Near(At("Camera Positions Part (1)"), At("Main Camera"));
		Assert.True(Get<BoxCollider2D>("Wall Last Section").enabled);
	}

	[Fact]
	public void PressingThePlugUnplugsTheGuitar(){
		// Holding the plug for 15 seconds without releasing it unplugs the guitar, and power drops
		// to 0.25 on both the bar scale and the animation speed.
		Play("press Start", "wait 15");
		Assert.False(Get<Guitar>("Guitar").pluggedIn());
		Assert.Equal(0.25, Get("Bar").transform.localScale.x, 3);
		Assert.Equal(0.25, Get<Animator>("Guitar").speed, 3);
		Assert.False(Get<SpriteRenderer>("Guitar Face").enabled);
		Assert.True(Get<SpriteRenderer>("Guitar Face Unconscious").enabled);
		// While unplugged, every amp highlight has an x scale between 0.5 and 1.5.
		Assert.All(Engine.objects.Where(o => o.tag == "AmpHighlight"), o => Assert.InRange(o.transform.localScale.x, 0.5f, 1.5f));
		Assert.True(Get<AudioSource>("Plug Out Sound").isPlaying);
		Assert.False(Get<AudioSource>("Guitar Sound").isPlaying);
	}

	[Fact]
	public void ThePlugFollowsTheMouseUntilItMeetsAWall(){
		Play("press Start", "mouse 1200 300", "wait 0.1");
		Near(MouseInWorld(1200f, 300f), At("Start"));
		Assert.True(Get<Rigidbody2D>("Start").isKinematic);
		Assert.Same(Get<DragPlug>("Start").pluggedOut, Get<SpriteRenderer>("Start").sprite);
		// Touching a cable segment does not stop the drag. Touching a wall does: the plug stays at
		// the last mouse point (1000, 300) and stops being kinematic.
		Play("enter Segment 3, Plug Sensor", "mouse 1000 300", "wait 0.1");
		Near(MouseInWorld(1000f, 300f), At("Start"));
		Play("enter Wall, Plug Sensor", "mouse 800 300", "wait 0.1");
		Assert.False(Get<Rigidbody2D>("Start").isKinematic);
		Near(MouseInWorld(1000f, 300f), At("Start"));
	}

	[Fact]
	public void ReleasingThePlugOverAnAmpPlugsTheGuitarIn(){
		Guitar guitar = Get<Guitar>("Guitar");
		Rigidbody2D body = Get<Rigidbody2D>("Guitar");
		// The plug is held at (1500, 300) for 15 seconds, so the guitar is unplugged before it is
		// released inside Amp 2.
		Play("press Start", "mouse 1500 300", "wait 15", "stay Start, Amp 2", "release");
		Assert.True(guitar.pluggedIn());
		Assert.Same(Get<DragPlug>("Start").pluggedIn, Get<SpriteRenderer>("Start").sprite);
		Assert.True(Get<SpriteRenderer>("Guitar Face").enabled);
		Assert.False(Get<SpriteRenderer>("Guitar Face Unconscious").enabled);
		Assert.True(Get<AudioSource>("Plug In Sound").isPlaying && Get<AudioSource>("Guitar Sound").isPlaying);
		// The jump is checked as one impulse: force divided by mass is added to the y velocity
		// within a single 0.02 step, so a force of 10 on a mass of 2 adds 5.
		float rise = body.velocity.y + guitar.jumpUpForce / body.mass;
		Play("wait 0.02");
		Assert.Equal(rise, body.velocity.y, 3);
		Play("wait 1.2");
		// After 1.2 seconds the plug sits one unit to the right of the amp's jack, and power has
		// climbed back to between 0.8 and 0.9.
		Near(Get("Amp 2").transform.Find("Jack").position + new Vector3(1f, 0f, 0f), At("Start"));
		Assert.InRange(Get("Bar").transform.localScale.x, 0.8f, 0.9f);
		Assert.All(Engine.objects.Where(o => o.tag == "AmpHighlight"), o => Assert.Equal(0.2, o.transform.localScale.x, 3));

		// Dragging the plug out of the amp and releasing it unplugs the guitar again and hands the
		// plug back to physics.
		Play("press Start", "mouse 100 100", "wait 0.1", "exit Start, Amp 2", "release");
		Assert.False(guitar.pluggedIn());
		Assert.False(Get<Rigidbody2D>("Start").isKinematic);
	}

	[Fact]
	public void WalkingScalesWithPowerAndStandingUpNeedsThePlug(){
		Rigidbody2D body = Get<Rigidbody2D>("Guitar");
		// Upright, the guitar gets no extra spin. Tilted to 90 degrees, it gets 20 added to its x
		// velocity and 0.01 taken off its spin in each 0.02 step. At 350 degrees it is turned back
		// by 0.02/18, about 0.00111.
		float spin = body.angularVelocity;
		Play("wait 0.02");
		Assert.Equal(spin, body.angularVelocity);
		Get("Guitar").transform.eulerAngles = new Vector3(0f, 0f, 90f);
		Vector2 velocity = body.velocity;
		Play("wait 0.02");
		Assert.Equal(velocity.x + 20f, body.velocity.x, 3);
		Assert.Equal(spin - 0.01f, body.angularVelocity, 5);
		Get("Guitar").transform.eulerAngles = new Vector3(0f, 0f, 350f);
		spin = body.angularVelocity;
		Play("wait 0.02");
		Assert.Equal(spin + 0.02f / 18f, body.angularVelocity, 5);

		// Walking is scaled by power: at a power of 0.5 the push is 10 instead of 20. Holding the
		// plug adds no standing-up spin, so the spin stays unchanged.
		Play("press Start", "wait 1");
		float power = Get("Bar").transform.localScale.x;
		velocity = body.velocity;
		spin = body.angularVelocity;
		Play("wait 0.02");
		Assert.Equal(velocity.x + 20f * power, body.velocity.x, 3);
		Assert.Equal(spin, body.angularVelocity);
	}

	[Fact]
	public void HealthDrainsAndHitsUntilTheGameIsOver(){
		Guitar guitar = Get<Guitar>("Guitar");
		ParticleSystem particles = Get<ParticleSystem>("Damage Particles");
		// After the release and 20.1 seconds, health has drained far enough that at least 8
		// particles come out every 3 seconds, with damage sprite 1 and face sprite 0.
		Play("press Start", "release", "wait 20.1");
		int emitted = particles.emitted;
		Play("wait 3");
		Assert.InRange(particles.emitted, emitted + 8, 1000);
		Assert.Same(guitar.damageSprite[1], Get<SpriteRenderer>("guitar sprite").sprite);
		Assert.Same(guitar.faceSprite[0], Get<SpriteRenderer>("Guitar Face").sprite);

		emitted = particles.emitted;
		// A wall hit at 30000 emits exactly 60 particles, moves to damage sprite 2 and face sprite
		// 1, and plays one of the three hit sounds, but the game is not over yet. A second hit at
		// 100000 ends it.
		Get<Rigidbody2D>("Guitar").velocity = new Vector2(30000f, 0f);
		Play("enter gitarre, Wall");
		Assert.Equal(emitted + 60, particles.emitted);
		Assert.Same(guitar.damageSprite[2], Get<SpriteRenderer>("guitar sprite").sprite);
		Assert.Same(guitar.faceSprite[1], Get<SpriteRenderer>("Guitar Face").sprite);
		Assert.Contains(new[]{ "Hit Sound 1", "Hit Sound 2", "Hit Sound 3" }, name => Get<AudioSource>(name).isPlaying);
		Assert.False(Get<Image>("Game Over").enabled);

		Get<Rigidbody2D>("Guitar").velocity = new Vector2(100000f, 0f);
		Play("enter gitarre, Wall", "wait 0.02");
		Assert.True(Get<Image>("Game Over").enabled && Get<Image>("Restart").enabled);
	}

	[Fact]
	public void RestartingAndQuitting(){
		Get<Rigidbody2D>("Guitar").velocity = new Vector2(200000f, 0f);
		GameObject guitar = Get("Guitar");
		// Restart replaces the guitar with a new object and goes straight back into play, without
		// showing the title.
		Play("enter gitarre, Wall", "wait 0.02", "click Restart", "wait 0.02");
		Assert.NotSame(guitar, Get("Guitar"));
		Assert.False(Get<Image>("Title").enabled);
		Assert.True(Get<Image>("Energy Bar").enabled);

		// Reaching the goal and choosing Try Again returns the game to the menu and the menu
		// camera.
		Play("enter gitarre, Game Logic", "click Try Again", "wait 0.02");
		Assert.True(Get<Image>("Title").enabled);
		Near(At("Camera Position Menu"), At("Main Camera"));

		guitar = Get("Guitar");
		Play("key F5");
		Assert.NotSame(guitar, Get("Guitar"));
		// The flag is cleared first, so the assertion shows that Escape set it.
		Application.quit = false;
		Play("key Escape");
		Assert.True(Application.quit);
	}

	[Fact]
	public void TheNextSectionNeedsThePlugAndTheCameraInPosition(){
		// The first Next Section hit comes before the camera has settled. The second comes a
		// second later and moves the camera to Part (2).
		Play("click Start Game", "wait 2", "hit gitarre, Next Section 1", "wait 1", "hit gitarre, Next Section 1", "wait 2");
		Near(At("Camera Positions Part (2)"), At("Main Camera"));
		// While the plug is being pressed, hitting the next trigger leaves the camera at Part (2).
		Play("press Start", "hit gitarre, Next Section 2", "wait 3");
		Near(At("Camera Positions Part (2)"), At("Main Camera"));
	}

	[Fact]
	public void TheGuitarBreaksTheSoundWallAtTheFuseBox(){
		Vector3 wave = At("Soundwave 1");
		// A hit from a wall only moves the sound wave. The wall stays solid and the fuse box gets
		// no trigger.
		Play("hit Wall, Fuse Box", "wait 0.1");
		Assert.NotEqual(wave, At("Soundwave 1"));
		Assert.True(Get<BoxCollider2D>("SoundWall").enabled);
		Assert.Empty(Get<Animator>("Fuse Box").triggers);
		foreach(string part in new[]{ "gitarre", "guitar_leg", "guitar_leg (1)" }){
			// Reopening the level for each guitar part means every hit starts from an unbroken
			// fuse box.
			Level.Open();
			Play("hit " + part + ", Fuse Box", "wait 1.02");
			Assert.False(Get<BoxCollider2D>("SoundWall").enabled || Get<AreaEffector2D>("SoundPush").enabled);
			Assert.Equal(0f, Get<SpriteRenderer>("Soundwave 2").color.a);
			Assert.False(Get<AudioSource>("Noise Sound").isPlaying);
			Assert.True(Get<AudioSource>("Fuse Box Sound").isPlaying);
			Assert.Equal(new[]{ "BreakFuseBox" }, Get<Animator>("Fuse Box").triggers);
		}
	}

	[Fact]
	public void OnlyTheGuitarWinsAtTheGoal(){
		Play("enter Wall, Game Logic");
		Assert.False(Get("Win Camera").activeSelf);
		Play("enter gitarre, Game Logic");
		Assert.False(Get("Person").activeSelf || Get("Guitar").activeSelf);
		Assert.True(Get("Win Camera").activeSelf && Get<Image>("Try Again").enabled);
		Assert.True(Get<AudioSource>("Win Sound").isPlaying);
	}

	[Fact]
	public void TheBackgroundLayersFollowTheCamera(){
		// The background layers move against the camera. With a factor of 0.1 and a camera move of
		// (-10, 0), the middle layer shifts by +1 and the back layer by +2.
		Vector3 move = At("Main Camera") - At("Camera Positions Part (1)");
		Vector3 middle = At("Background Middle");
		Vector3 back = At("Background Back");
		Play("click Start Game", "wait 2.02");
		float factor = Get<Parallax>("Parallax").parallaxFactor;
		Near(middle - move * factor, At("Background Middle"));
		Near(back - move * factor * 2f, At("Background Back"));
	}

	[Fact]
	public void TheCrowdRowsStartLastFirst(){
		// The rows start from the last child: child 2 is already moving, child 1 leaves -4 between
		// 0.4 and 0.6 seconds, and child 0 leaves -2 between 0.6 and 1.1 seconds.
		Transform crowd = Get("Crowd").transform;
		Assert.NotEqual(-6f, crowd.GetChild(2).localPosition.y);
		Play("wait 0.4");
		Assert.Equal(-4f, crowd.GetChild(1).localPosition.y);
		Play("wait 0.2");
		Assert.NotEqual(-4f, crowd.GetChild(1).localPosition.y);
		Assert.Equal(-2f, crowd.GetChild(0).localPosition.y);
		Play("wait 0.5");
		Assert.NotEqual(-2f, crowd.GetChild(0).localPosition.y);
	}

	[Fact]
	public void TheCableJoinsThePlugToTheGuitar(){
		Rope2D rope = Get<Rope2D>("Cable");
		Transform segments = Get("Segment Container").transform;
		Assert.Equal(rope.segmentCount, segments.childCount);
		Rigidbody2D previous = Get<Rigidbody2D>("Start");
		foreach(Transform segment in segments){
			// Only the first segment hangs from the plug, on a spring joint. Each later segment
			// hangs from the one before it on a hinge, and the guitar's hinge holds the last
			// segment.
			AnchoredJoint2D joint = previous == Get<Rigidbody2D>("Start") ? segment.GetComponent<SpringJoint2D>() : segment.GetComponent<HingeJoint2D>();
			Assert.Same(previous, joint.connectedBody);
			Assert.Equal(rope.ropeColliderRadius, segment.GetComponent<CircleCollider2D>().radius);
			Assert.Equal(8, segment.gameObject.layer);
			Assert.Equal("DontStopDrag", segment.gameObject.tag);
			previous = segment.GetComponent<Rigidbody2D>();
		}
		Assert.Same(previous, Get<HingeJoint2D>("Guitar").connectedBody);
		// Both of the guitar's joint lengths equal the straight distance from the plug to the jack
		// plus their own compensation value.
		float length = Vector3.Distance(At("Start"), At("Guitar Jack"));
		Assert.Equal(length + rope.compensateStrechingSpring, Get<SpringJoint2D>("Guitar").distance, 3);
		Assert.Equal(length + rope.compensateStrechingFixed, Get<DistanceJoint2D>("Guitar").distance, 3);
		// The spring frequency starts close to zero and is 1 after a single step.
		Assert.Equal(0.0000001f, Get<SpringJoint2D>("Guitar").frequency);

		Get("Guitar").transform.position = new Vector3(30f, -20f, 0f);
		Play("wait 0.02");
		Vector3[] line = Get<LineRenderer>("Line Renderer").positions;
		// The line has one point for each segment, in order, followed by the jack and then the
		// inner jack. With 10 segments there are 12 points: index 10 is the jack and index 11 is
		// the inner jack.
		Assert.Equal(rope.segmentCount + 2, line.Length);
		Near(segments.GetChild(4).position, line[4]);
		Near(At("Guitar Jack"), line[rope.segmentCount]);
		Near(At("Guitar Jack In"), line[rope.segmentCount + 1]);
		Assert.Equal(1f, Get<SpringJoint2D>("Guitar").frequency);
	}

	[Fact]
	public void TheCameraSizeFollowsTheAspect(){
		// The orthographic size depends on the aspect ratio: 1920x1080 gives 39.4 and 1024x768
		// gives 53.1. The screen is set back to 1920x1080 afterwards because it is static and
		// later tests rely on it.
		foreach((int width, int height, float size) in new[]{ (1920, 1080, 39.4f), (1024, 768, 53.1f), (1600, 1000, 43.7f) }){
			Screen.width = width;
			Screen.height = height;
			Level.Open();
			Assert.Equal(size, Camera.main.orthographicSize);
		}
		Screen.width = 1920;
		Screen.height = 1080;
	}

	[Fact]
	public void TheDamageSpriteOnlyWorsensAndStopsAtTheLast(){
		Guitar guitar = Get<Guitar>("Guitar");
		Get<Rigidbody2D>("Guitar").velocity = new Vector2(150000f, 0f);
		Play("enter gitarre, Wall");
		Assert.Same(guitar.damageSprite[3], Get<SpriteRenderer>("guitar sprite").sprite);
		Assert.Same(guitar.faceSprite[2], Get<SpriteRenderer>("Guitar Face").sprite);
		// Health is raised through reflection, and damage sprite 3 remains after the next step, so
		// the sprite never goes back to a less damaged one.
		typeof(Guitar).GetField("health", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(guitar, 60f);
		Play("wait 0.02");
		Assert.Same(guitar.damageSprite[3], Get<SpriteRenderer>("guitar sprite").sprite);
	}

	[Fact]
	public void ADragEndsOnlyUnpluggedWithTheButtonHeld(){
		// Pressing a wall and not the plug starts no drag, so touching the wall leaves the plug
		// kinematic. A wall touch made after the button is released does not block the next drag
		// from following the mouse.
		Play("press Wall", "enter Wall, Plug Sensor");
		Assert.True(Get<Rigidbody2D>("Start").isKinematic);
		Play("release", "press Start", "release", "enter Wall, Plug Sensor", "press Start", "mouse 1200 300", "wait 0.04");
		Near(MouseInWorld(1200f, 300f), At("Start"));
	}
}
