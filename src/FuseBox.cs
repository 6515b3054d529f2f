/*
 * When a collider named after one of the guitar's three parts hits the box, the sound wall is
 * disabled and the break animation trigger fires.
 */
using UnityEngine;

public class FuseBox : MonoBehaviour {

	private Soundwall soundwall;

	// Use this for initialization
	void Start () {
		soundwall = GameObject.Find("Soundwaves").GetComponent<Soundwall>();
	}
	
	void OnCollisionEnter2D(Collision2D coll){
		if(coll.collider.transform.name == "gitarre" || coll.collider.transform.name == "guitar_leg (1)" || coll.collider.transform.name == "guitar_leg"){
			soundwall.disableSoundWall();
			GetComponent<Animator>().SetTrigger("BreakFuseBox");
		} 
	}
}
