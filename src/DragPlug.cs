/*
 * Lets the player drag the cable plug with the mouse and drop it into an amp jack. Pressing on the
 * plug unplugs the guitar, and dragging moves the plug to the cursor unless a wall has stopped the
 * drag. Releasing over a trigger that has a Jack child tweens the plug onto it and plugs the
 * guitar in; otherwise the plug goes back to physics.
 */
using UnityEngine;

public class DragPlug : MonoBehaviour {

	public Sprite pluggedIn;
	public Sprite pluggedOut;

	private float debug;
	private Guitar guitar;

	private float x;
	private float y;
	private float z;
	private bool touchingCollider;
	private bool isOverAmp;

	private Transform ampJack;
	private Vector3 plugOffset;

	void Start(){
		// Depth of the plug in camera space, reused so ScreenToWorldPoint keeps the plug on its
		// own plane.
		z = Camera.main.transform.InverseTransformPoint(new Vector3(0,0,transform.position.z)).z;
		// Added to the jack position on release so the Plug Target child, not the plug's origin,
		// lands on the jack.
		plugOffset = transform.position-transform.Find("Plug Target").position;
		guitar = GameObject.Find("Guitar").GetComponent<Guitar>();
		touchingCollider = false;
	}

	void Update(){
	}

	void OnMouseDown (){
		if(guitar.pluggedIn()){
			guitar.plugOut();
		}
	}

	void OnMouseDrag(){

		x = Input.mousePosition.x;
		y = Input.mousePosition.y;

		if(!touchingCollider){
			GetComponent<Rigidbody2D>().isKinematic = true;
			transform.position = Camera.main.ScreenToWorldPoint(new Vector3(x,y,z));
			GetComponent<SpriteRenderer>().sprite = pluggedOut;
		}
	}

	void OnMouseUp(){
		if(isOverAmp){
			GetComponent<Rigidbody2D>().isKinematic = true;

			iTween.MoveTo(gameObject,iTween.Hash("position", ampJack.position+plugOffset, 
			                                     "time", 0.5f,
			                                     "easetype",iTween.EaseType.easeOutElastic));

		
			GetComponent<SpriteRenderer>().sprite = pluggedIn;
			guitar.plugIn();
		}else{
			GetComponent<Rigidbody2D>().isKinematic = false;
		}	
		touchingCollider = false;
	}

	void OnTriggerStay2D(Collider2D amp){
		Transform ampJackTrans = amp.transform.Find("Jack");
		if(ampJackTrans != null){
			ampJack = ampJackTrans;
			isOverAmp = true;
			debug++;
			Debug.Log(debug);
		}
	}

	void OnTriggerExit2D(Collider2D amp){
		// isOverAmp is cleared only once the plug is more than 6 units from the trigger's
		// transform, so short exits near the jack keep it set.
		if(Vector2.Distance(transform.position, amp.GetComponent<Transform>().position) > 6f){
			isOverAmp = false;
			Debug.Log(Vector2.Distance(transform.position, amp.GetComponent<Transform>().position));
		}
	}

	public void 
	disableDrag(){
		// Stops a drag only while unplugged and the left button is held; touchingCollider then
		// blocks OnMouseDrag until the next release.
		if(!guitar.pluggedIn())
		if(Input.GetMouseButton(0)){
			touchingCollider = true;
			GetComponent<Rigidbody2D>().isKinematic = false;
		}
	}

}
