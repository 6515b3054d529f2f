using UnityEngine;

/// <summary>
/// Stops the plug drag when this trigger meets anything not tagged DontStopDrag.
/// </summary>
public class DontPushThroughWalls : MonoBehaviour {

	private DragPlug plug;

	// Use this for initialization
	void Start () {
		plug = GameObject.Find("Start").GetComponent<DragPlug>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter2D(Collider2D coll){
		// Rope segments carry the DontStopDrag tag, so the cable itself never ends a drag.
		if(!coll.transform.CompareTag("DontStopDrag")){
			plug.disableDrag();
		}
	}
}
