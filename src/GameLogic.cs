/*
 * Runs scene-level flow. A static flag that survives scene reloads decides whether Start shows the
 * menu camera or hides the menu. F5 reloads scene 0 and Escape quits, and the guitar reaching this
 * trigger shows the win camera and plays the win sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour {

	public Transform winCam;
	public Transform person;
	public Transform guitar;
	public AudioSource winSound;
	public Image tryAgainButton;

	private static bool startInMenu = true; 
	// Use this for initialization
	void Start () {
		if(startInMenu){
			Camera.main.GetComponent<CameraMovement>().moveToMenu();
		}else{
			GameObject.Find("Menu").GetComponent<Menu>().disableMenu();
		}

	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.F5)){
			Application.LoadLevel(0);
		}else if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	public void
	gameOver(){
		GameObject.Find("Game Over").GetComponent<Image>().enabled = true;
		GameObject.Find("Restart").GetComponent<Image>().enabled = true;
	}

	public void
	restartGame(){
		// Set before the reload so the next Start skips the menu; restartGameComplete sets it back
		// so the menu shows.
		startInMenu = false;
		iTween.Stop();
		Application.LoadLevel(0);
	}

	public void
	restartGameComplete(){
		startInMenu = true;
		iTween.Stop();
		Application.LoadLevel(0);
	}

	public void
	win(){
		person.gameObject.SetActive(false);
		winCam.gameObject.SetActive(true);
		guitar.gameObject.SetActive(false);
		tryAgainButton.enabled = true;
		winSound.Play();
	}

	void OnTriggerEnter2D(Collider2D coll){
		if(coll.transform.name == "gitarre"){
			win();
		}
	}
}
