using UnityEngine;

/// <summary>
/// Polls the left button but takes no action on it.
/// </summary>
public class GameInput : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.GetMouseButton(0)){
		}

	}
}
