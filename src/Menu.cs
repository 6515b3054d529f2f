/*
 * Hides the title, start button and credits images, then shows the energy bar images. Awake looks
 * up the children first, so GameLogic's Start can call disableMenu right after a reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {


	private Transform title;
	private Transform startButton;
	private Transform credits;

	private Vector3 titleStartPos;
	private Vector3 startButtonStartPos;
	private Vector3 creditsStartPos;

	// Use this for initialization
	void Awake () {
		title = transform.Find("Title");
		startButton = transform.Find("Start Game");
		credits = transform.Find("Credits");

	}
	
	// Update is called once per frame
	void Update () {
	}

	public void
	disableMenu(){
		title.GetComponent<Image>().enabled = false;
		startButton.GetComponent<Image>().enabled = false;
		credits.GetComponent<Image>().enabled = false;
		enableHealthBar();

	}

	public void
	enableHealthBar(){
		GameObject.Find("Energy Bar").GetComponent<Image>().enabled = true;
		GameObject.Find("Bar").GetComponent<Image>().enabled = true;
	}
}
