/*
 * Offsets two background layers by the camera's travel from a fixed anchor object. The middle
 * layer moves by parallaxFactor and the back layer by twice that. Positions are rebuilt from the
 * stored start positions each frame, so no drift builds up; with factor 10, a camera move of 1
 * unit shifts the middle layer 10 and the back 20.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {

	public float parallaxFactor = 10f;

	private Camera cam;
	private Vector3 cameraStartPosition;

	private Transform backgroundBack;
	private Transform backgroundMiddle;

	private Vector3 backgroundBackStartPosition;
	private Vector3 backgroundMiddleStartPosition;

	// Use this for initialization
	void Start () {
		cam = Camera.main;
		cameraStartPosition = GameObject.Find("Camera Positions Part (1)").transform.position;

		backgroundBack = transform.Find ("Background Back");
		backgroundMiddle = transform.Find ("Background Middle");

		backgroundBackStartPosition = backgroundBack.transform.position;
		backgroundMiddleStartPosition = backgroundMiddle.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 cameraMove = cam.transform.position-cameraStartPosition;

		Vector3 middlePosition = backgroundMiddleStartPosition;
		middlePosition += (cameraMove*parallaxFactor);
		backgroundMiddle.transform.position = middlePosition;

		Vector3 backPosition = backgroundBackStartPosition;
		backPosition += (cameraMove*parallaxFactor*2);
		backgroundBack.transform.position = backPosition;
	}
}
