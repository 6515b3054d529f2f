/*
 * Animates a sound wave sprite: Start loops a ping-pong move and a scale shake, and stopSoundWaves
 * fades it to transparent white over one second through OnColorUpdated.
 */
using System.Collections;
using UnityEngine;

public class Soundwave : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        iTween.MoveBy(gameObject, iTween.Hash("name", "soundwaves", "amount", new Vector3(3f, 0f, 0f), "speed", 20, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutCirc));
        iTween.ShakeScale(gameObject, iTween.Hash("name", "soundwaves", "amount", new Vector3(1f, 1f, 1f), "time", 0.5f, "looptype", iTween.LoopType.loop));
    }

    public void stopSoundWaves()
    {
        Color newColor = new Color(1f, 1f, 1f, 0f);
        Hashtable tween = new Hashtable();
        tween.Add("from", transform.GetComponent<SpriteRenderer>().color);
        tween.Add("to", newColor);
        tween.Add("time", 1f);
        // iTween invokes this method by name with each interpolated colour, so renaming
        // OnColorUpdated leaves the sprite unfaded.
        tween.Add("onupdate", "OnColorUpdated");
        iTween.ValueTo(gameObject, tween);
    }

    private void OnColorUpdated(Color color)
    {
         transform.GetComponent<SpriteRenderer>().color = color;
    }
}
