using UnityEngine;

public class TriggerNextSection : MonoBehaviour
{
    private Guitar guitar;
    private CameraMovement cam;

    // Start is called before the first frame update
    void Start()
    {
        guitar = GameObject.Find("Guitar").GetComponent<Guitar>();
        cam = Camera.main.GetComponent<CameraMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// A collision moves the camera only when the guitar is plugged in and the camera has reached
    /// its current position.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (guitar.pluggedIn() &&  cam.isInPosition())
            cam.nextPosition();
    }

}
