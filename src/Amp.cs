/*
 * Collects every transform in this object's hierarchy tagged AmpHighlight, shrinks each to a
 * uniform initialJackScale, and later pulses or restores them with iTween. highlightAmpJacks
 * starts a looping ping-pong scale toward highlightStrength under one shared tween name.
 * stopHighlights stops every tween of that name, then eases each jack back to the stored start
 * scale, so Start must run before either call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Amp : MonoBehaviour {

	private List<Transform> ampHighlights;

	private string jackHighlightAnimationName = "jackHighlight";
	public float highlightStrength = 1.5f;
	public float animationSpeed = 2f;
	public float initialJackScale = 0.2f;
	private Vector3 initialJackScaleVector;

	// Use this for initialization
	void Start () {
		ampHighlights = new List<Transform>();
		List<Transform> children = new List<Transform>();
		GetComponentsInChildren<Transform>(children);
		foreach(Transform child in children){
			if(child.CompareTag("AmpHighlight")){
				ampHighlights.Add(child);
			}
		}

		initialJackScaleVector = new Vector3(1,1,1)*initialJackScale;

		foreach(Transform highlight in ampHighlights){
			highlight.transform.localScale = initialJackScaleVector;
		}
	}
	
	public void highlightAmpJacks(){
		Vector3 highlightVector = highlightStrength * new Vector3(1f,1f,1f);

		foreach(Transform highlight in ampHighlights){
			// With the default values each jack swings back and forth between scale 0.2 and 1.5.
			iTween.ScaleTo(highlight.gameObject, iTween.Hash("name", jackHighlightAnimationName, "scale", highlightVector, 
			                                                  "speed", animationSpeed, "easetype", iTween.EaseType.easeInOutSine, "looptype",iTween.LoopType.pingPong));
		}
	}

	public void stopHighlights(){
		iTween.StopByName(jackHighlightAnimationName);
		foreach(Transform highlight in ampHighlights){
			iTween.ScaleTo(highlight.gameObject, iTween.Hash("name", jackHighlightAnimationName, "scale", initialJackScaleVector,
			                                                  "speed", animationSpeed, "easetype", iTween.EaseType.easeInSine));
		}
	}
}
