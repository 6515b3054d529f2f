/*
 * Shuts down a sound barrier: Start caches two children, then disableSoundWall turns off their
 * collider and effector, fades every child Soundwave, and swaps the noise for the fuse box sound.
 */
using UnityEngine;

public class Soundwall : MonoBehaviour
{
    
    private Transform soundWall;
    private Transform soundPush;
    public AudioSource NoiseSound;
    public AudioSource destroyFuseBox;
    
    // Start is called before the first frame update
    void Start()
    {
        // Find returns null for a missing child name, which makes disableSoundWall throw.
        soundWall = transform.Find("SoundWall");
        soundPush = transform.Find("SoundPush");
    }

    public void disableSoundWall()
    {
        soundWall.GetComponent<BoxCollider2D>().enabled = false;
        soundPush.GetComponent<AreaEffector2D>().enabled = false;

        Soundwave[] waves = GetComponentsInChildren<Soundwave>();
        foreach(Soundwave wave in waves) {
            wave.stopSoundWaves();
        }

        NoiseSound.Stop();
        destroyFuseBox.Play();
    }
}
