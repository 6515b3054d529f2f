using UnityEngine;
using System.Timers;

/// <summary>
/// Scales the Bar child horizontally to the remaining power fraction.
/// </summary>
public class EnergyBar : MonoBehaviour {
	private Transform bar;

	// Use this for initialization
	void Start(){
		bar = transform.Find("Bar");
	}

	// Update is called once per frame
	void Update() {
	}

	public void
	setPowerBar(float power, float startPower){
		Vector3 powerLeft = bar.localScale;
		// E.g. power 25 of 100 gives x scale 0.25; startPower 0 would divide by zero.
		powerLeft.x = power/startPower;
		bar.localScale = powerLeft;
	}
}
