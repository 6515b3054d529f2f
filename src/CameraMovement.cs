/*
 * Moves the camera through an ordered list of anchor transforms. It starts at the first anchor in
 * Awake and tweens one step forward per nextPosition call. inPosition stays false from the start
 * of a tween until iTween's oncomplete callback sets it back. moveToMenu jumps to the last anchor,
 * and moveToGameStart tweens back to the first while a child wall collider stays off until
 * arrival.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

	public Transform[] cameraPositions;
	public float transitionTime = 3f;

	private Camera cam;
	private int currentPosition;
	private bool inPosition;

	// Use this for initialization
	void Awake (){
		currentPosition = 0;
		inPosition = true;
		transform.position = cameraPositions[currentPosition].position;

		cam = GetComponent<Camera>();

		// An aspect above 1.6 gets the smallest orthographic size and below 1.6 the largest;
		// exactly 1.6 takes the middle value.
		if(cam.aspect > 1.6f){
			cam.orthographicSize = 39.4f;
		}else if(cam.aspect < 1.6f){
			cam.orthographicSize = 53.1f;
		}else{
			cam.orthographicSize = 43.7f;
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void
	nextPosition(){
		currentPosition++;
		inPosition = false;
		// iTween receives the anchor Transform itself as the position, and calls setInPosition by
		// name on this object when the move ends.
		iTween.MoveTo (this.transform.gameObject, iTween.Hash ("position", cameraPositions[currentPosition],"time", transitionTime,
		                                                                      "easetype", iTween.EaseType.easeInOutCubic,"oncomplete", "setInPosition"));
	}

	public void
	moveToMenu(){
		transform.position = cameraPositions[cameraPositions.Length-1].position;
	}

	public void
	moveToGameStart(){
		transform.Find("Wall Last Section").GetComponent<BoxCollider2D>().enabled = false;

		iTween.MoveTo (this.transform.gameObject, iTween.Hash ("position", cameraPositions[0],"time", 2f,
		                                                       "easetype", iTween.EaseType.easeInOutCubic,"oncomplete", "enableLeftCollider"));

	}

	private void
	enableLeftCollider(){
		transform.Find("Wall Last Section").GetComponent<BoxCollider2D>().enabled = true;
		setInPosition();
	}

	private void 
	setInPosition(){
		inPosition = true;
	}

	public bool
	isInPosition(){
		return inPosition;
	}
}
