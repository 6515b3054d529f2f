/*
 * Drives the guitar character. While plugged in, power is raised by a named iTween value tween,
 * and while unplugged a second tween drains it; power scales both the walk force and the energy
 * bar. With no power, health drains each frame, and hits cost health according to speed. Health
 * picks body and face sprites that only ever worsen, and zero health calls game over. DragPlug
 * calls plugOut and plugIn, which swap the two power tweens, the amp highlights and the sounds.
 */
using UnityEngine;
using System.Timers;

public class Guitar : MonoBehaviour {

	public float startHealth = 100f;
	public float startPower = 100f;
	public float healthDecreaseWithoutEnergie = 10f;
	public float powerDecreaseSpeed = 5f;
	public float powerIncreaseSpeed = 50f;
	public float damageMultiplier = 1f;
	public float standUpTorque = 1f;
	public float jumpUpForce = 1000f;
	public float walkForce = 1000f;
	public float hitSoundSensitivity = 0.1f;
	/// <summary>
	/// Length in physics steps of a countdown; when it reaches 1, a hit sound plays and particles
	/// emit, giving a repeating damage cue while power is 0.
	/// </summary>
	public int countdownStart; 
	private  int countdown;

	private float health;
	private float power;

	public Sprite[] damageSprite;
	private int currentDestroyStatus;

	public Sprite[] faceSprite;
	private int currentFaceStatus;

	private EnergyBar energyBar;

	private bool isPluggedIn;
	private bool jumpedUp;

	public ParticleSystem damageParticles;

	public AudioSource plugInSound;
	public AudioSource plugOutSound;
	public AudioSource guitarNormalSound;
	public AudioSource guitarDestroyedSound1;
	public AudioSource guitarDestroyedSound2;
	public AudioSource guitarDestroyedSound3;
	public AudioSource hitSound1;
	public AudioSource hitSound2;
	public AudioSource hitSound3;

	private static string decreasePower = "decreasePower";
	private static string increasePower = "increasePower";
	private Amp amps;

	// Use this for initialization
	void Start () {
		health = startHealth;
		power = startPower;
		countdown = countdownStart;
		currentDestroyStatus = 0;
		currentFaceStatus = 0;
		// Converted once here, so the Inspector value is in thousandths: the default 1 gives 0.001
		// damage per unit of speed.
		damageMultiplier /= 1000f;
		energyBar = GameObject.Find ("Energy Bar").GetComponent<EnergyBar>();
		isPluggedIn = true;
		jumpedUp = true;
		amps = GameObject.Find("Amps").GetComponent<Amp>();
	}
	
	void FixedUpdate () {
		//Destroy Status when got hit
		if(countdown == 1 && health >= 0 ){
			int randomSound = Random.Range(0,3);
			switch(randomSound){
			case 0:
				hitSound1.Play();
				break;
			case 1:
				hitSound2.Play();
				break;
			case 2:
				hitSound3.Play();
				break;
			}
			damageParticles.Emit(4);
		}
		if(countdown > 0){
			countdown--;
		}
	}


	void Update () {

		float angle = transform.eulerAngles.z;

		//When plugged the guitar stands upright
		if(isPluggedIn){
			// jumpedUp is cleared by plugOut, so each re-plug gives one upward impulse.
			if(!jumpedUp){
				jumpedUp = true;
				GetComponent<Rigidbody2D>().AddForce(Vector2.up*jumpUpForce, ForceMode2D.Impulse);
			}
			// Angle is 0–360; for 0–180 the torque turns it clockwise, otherwise
			// counter-clockwise, both in step with the tilt, e.g. 90 gives -0.5×standUpTorque
			// and 350 gives 10/180×standUpTorque.
			if(angle>0 && angle<180){
				float torque = -1*(angle/180f)*standUpTorque;
				GetComponent<Rigidbody2D>().AddTorque(torque, ForceMode2D.Force);
			}else{
				float torque = ((360f-angle)%360f/180f)*standUpTorque;
				GetComponent<Rigidbody2D>().AddTorque(torque, ForceMode2D.Force);
			}
		}
	
		// Walk force scales with remaining power, e.g. 50 of 100 power gives half of walkForce.
		Vector2 walkSpeed = Vector2.right*walkForce*(power/startPower);
		GetComponent<Rigidbody2D>().AddForce(walkSpeed, ForceMode2D.Force);

		if(power <= 0){
			// Health loss is per second through deltaTime: the default 10 empties 100 health in 10
			// seconds.
			health -=healthDecreaseWithoutEnergie*Time.deltaTime;
			if(countdown == 0){
				countdown = countdownStart;
			}
		}

		setDestroyBodySprite();
		setDestroyFaceSprite();
		if(health <= 0){
			GameObject.Find ("Game Logic").GetComponent<GameLogic>().gameOver();
		} 
	}

	void OnTriggerEnter2D(Collider2D collider){
		// Damage is speed times the scaled multiplier: at speed 20 with default values that is
		// 0.02.
		float damage = GetComponent<Rigidbody2D>().velocity.magnitude*damageMultiplier;
		if(health > 0){
			health-=damage;
		}else{
			health = 0;
		}
		setDestroyBodySprite();
		setDestroyFaceSprite();
		// The int cast applies before the doubling, so damage under 1 emits no particles.
		damageParticles.Emit((int)damage*2);
		if(GetComponent<Rigidbody2D>().velocity.magnitude > hitSoundSensitivity){
			int randomSound = Random.Range(0,3);
			switch(randomSound){
			case 0:
				hitSound1.Play();
				break;
			case 1:
				hitSound2.Play();
				break;
			case 2:
				hitSound3.Play();
				break;
			}
		}
	} 

	private void
	setDestroyBodySprite(){
		// Maps health to a stage counted from healthy: with 4 sprites and health 60 of 100,
		// 4-floor(2.4)-1 = 1. Full health gives -1, which never beats the current 0, and the Min
		// caps negative health at the last sprite.
		int spriteStatus = (damageSprite.Length-Mathf.FloorToInt(damageSprite.Length*(health/startHealth))-1);
		spriteStatus = Mathf.Min(spriteStatus, damageSprite.Length-1);
		// The stage only rises, so regaining health never brings back an earlier sprite.
		if(spriteStatus > currentDestroyStatus){
			currentDestroyStatus = spriteStatus;
			transform.Find("gitarre").Find("guitar sprite").GetComponent<SpriteRenderer>().sprite = damageSprite[currentDestroyStatus];
		}

	}

	private void
	setDestroyFaceSprite(){
		int spriteStatus = (faceSprite.Length-Mathf.FloorToInt(faceSprite.Length*(health/startHealth))-1);
		spriteStatus = Mathf.Min(spriteStatus, faceSprite.Length-1);
		if(spriteStatus > currentFaceStatus){
			currentFaceStatus = spriteStatus;
			transform.Find("gitarre").Find("Guitar Face").GetComponent<SpriteRenderer>().sprite = faceSprite[currentFaceStatus];
		}
		
	}

	public void
	plugIn(){
		isPluggedIn = true;
		iTween.StopByName(decreasePower);
		// Increase runs at powerIncreaseSpeed up to a fixed 100, not startPower.
		iTween.ValueTo(gameObject, iTween.Hash("name",increasePower, "from",power, "to",100f, "speed",powerIncreaseSpeed,
		                                       "onupdate","setPowerLeft"));
		GetComponent<Animator>().speed = 1f;
		amps.stopHighlights();
		GameObject.Find("Guitar Face").GetComponent<SpriteRenderer>().enabled = true;
		GameObject.Find ("Guitar Face Unconscious").GetComponent<SpriteRenderer>().enabled = false;
		plugInSound.Play();
		// The current damage stage picks the plug-in sound; stages above 3 play none.
		switch(currentDestroyStatus){
			case 0:
				guitarNormalSound.Play();
				break;
			case 1:
				guitarDestroyedSound1.Play();
				break;
			case 2:
				guitarDestroyedSound2.Play();
				break;
			case 3:
				guitarDestroyedSound3.Play();
				break;
		}
	}

	public void
	plugOut(){
		jumpedUp = false;
		isPluggedIn = false;
		iTween.StopByName(increasePower);
		// Power drains toward 0 at powerDecreaseSpeed; each update goes to setPowerLeft.
		iTween.ValueTo(gameObject, iTween.Hash("name",decreasePower, "from",power, "to",0f, "speed",powerDecreaseSpeed,
		                                       "onupdate","setPowerLeft"));
		amps.highlightAmpJacks();
		plugOutSound.Play();
		guitarNormalSound.Stop();
		guitarDestroyedSound1.Stop();
		guitarDestroyedSound2.Stop();
		guitarDestroyedSound3.Stop();
	}

	private void 
	setPowerLeft(float pow){
		if(power >= 0){
			power = pow;
		}else{
			power = 0;
		}

		energyBar.setPowerBar(power, startPower);

		if(!isPluggedIn){
			// While unplugged, the animation slows with power, and below half of startPower the
			// unconscious face replaces the normal one; plugIn switches them back.
			GetComponent<Animator>().speed = power/startPower;
			if(pow < startPower/2){
				GameObject.Find("Guitar Face").GetComponent<SpriteRenderer>().enabled = false;
				GameObject.Find ("Guitar Face Unconscious").GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}

	public bool
	pluggedIn(){
		return isPluggedIn;
	}
}
