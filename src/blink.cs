/*
 * Flashes a UI Image: it stays hidden for a random 1 to 5 seconds, then shows for 0.25 seconds,
 * and repeats with a new wait each cycle. A single counter, current, times both phases and is
 * reset at each switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class blink : MonoBehaviour {

	private Image blinkImg;

	private float waitTime;
	private float current;
	private bool blinking;
	private float blinkTime = 0.25f;

	private float min = 1;
	private float max = 5;

	void Start ()
	{
		blinkImg = GetComponent<Image>();

		waitTime = Random.Range(min, max);
		current = 0f;
		blinking = false;
	}

	void Update () 
	{
		if(!blinking) {
			if(current >= waitTime) {
				current = 0f;
				waitTime = Random.Range(min, max);
				blinkImg.enabled = blinking = true;
			} else {
				blinkImg.enabled = false;
				current += Time.deltaTime;
			}
		} else {
			if(current >= blinkTime) {
				current = 0f;
				blinking = false;
			} else {
				current += Time.deltaTime;
			}
		}
	}
}
