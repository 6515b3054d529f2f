/*
 * Makes the crowd bob in a staggered wave: each row starts a looping ping-pong vertical move,
 * rowDelay seconds after the row before it.
 */
using UnityEngine;
using System.Collections;

public class Crowd : MonoBehaviour {

	private Transform[] crowdRows;

	public float crowdWaveAmplitude = 1f;
	public float time = 1f;
	public float rowDelay = 0.5f;
	// Use this for initialization
	void Start () {
		crowdRows = transform.GetComponentsInChildren<Transform>();
		StartCoroutine("animateCrowd");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private IEnumerator
	animateCrowd(){
		// Runs from the last entry down to index 1; index 0 is this object's own transform, which
		// GetComponentsInChildren returns first, so the parent itself never moves.
		for(int i = crowdRows.Length-1; i > 0; i--){
			iTween.MoveBy(crowdRows[i].gameObject, iTween.Hash("amount", new Vector3(0f,crowdWaveAmplitude,0f),
			                                                   "time", time,"looptype", iTween.LoopType.pingPong,
			                                                   "easetype", iTween.EaseType.easeInOutSine));
			yield return new WaitForSeconds(rowDelay);
		}
	}
}
