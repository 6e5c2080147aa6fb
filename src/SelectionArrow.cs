/*
 * Animates a selection arrow that bobs down and back while its tint pulses toward white, and fades
 * its opacity in or out on Show and Hide. A looping coroutine started in Start drives the bounce
 * on a 0.5 s cycle through the t field. FadeOpacity runs separately and changes only alpha, and
 * the fading flag makes a later fade wait until the current one ends.
 */
using UnityEngine;
using System.Collections;

public class SelectionArrow : MonoBehaviour {
	
	//Settings
	private const float fadeTime = 0.25f;
	private const float bounceTime = 0.5f;
	private const float bounceDist = 0.25f;
	public bool isVisible;
	
	//Private
	private SpriteRenderer r;
	Vector3 initialPos;
	Color initialColor;
	bool fading;
	float t;
	// Use this for initialization
	void Start () {
		r = GetComponent<SpriteRenderer>();
		initialPos = transform.position;
		initialColor = r.color;
		
		if(!isVisible) {
			r.color = new Color(r.color.r, r.color.g, r.color.b, 0);
		}
		StartCoroutine(DoUpdate());
	}
	//lame polling but i'm lazy
	IEnumerator DoUpdate() {
		while(true) {
			t += Time.deltaTime;
			if(t < bounceTime) {
				if(t / bounceTime < 0.5f) {
				    // For t from 0 to 0.25 s the arrow eases toward bounceDist below its rest
				    // height, and from 0.25 to 0.5 s it eases back; t resets after 0.5 s so the
				    // cycle repeats.
				    transform.position = Vector3.Lerp(initialPos, new Vector3(transform.position.x, initialPos.y - bounceDist, transform.position.z), Lerps.EaseInOut(0, 1, t / bounceTime));
					r.color = FadeColor(Color.white, initialColor, t);
				}
				else {
					transform.position = Vector3.Lerp(new Vector3(transform.position.x, initialPos.y - bounceDist, transform.position.z), initialPos, Lerps.EaseInOut(0, 1, t/ bounceTime));
					r.color = FadeColor(Color.white, initialColor, t);
				}
			}
			else {
				t = 0;
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	
	public void Hide() {
		if(isVisible) {
			StartCoroutine(FadeOpacity(1,0));
			isVisible = false;
		}
	}
	
	public void Show() {
		if(!isVisible) {
			StartCoroutine(FadeOpacity(0,1));
			// The rest height is captured again on each Show, so an arrow moved while hidden
			// bounces from its new spot.
			initialPos = transform.position;
			isVisible = true;
		}
	}
	
	IEnumerator FadeOpacity(float start, float end) {
		float t = 0;
		while(fading) {
			yield return new WaitForSeconds(0.01f);
		}
		
		fading = true;
		while(r.color.a != end) {
			r.color = new Color(r.color.r, r.color.g, r.color.b, Mathf.Lerp(start, end, t / fadeTime));
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.01f);
		}
		
		fading = false;
	}
	
	
	Color FadeColor (Color start, Color end, float time) {
		Color c = new Color();
		if(time / bounceTime < 0.5f) {
			c = Color.Lerp(initialColor, Color.white, Lerps.EaseInOut(0, 1, t / bounceTime));
		}
		else {
			c = Color.Lerp(Color.white, initialColor, Lerps.EaseInOut(0, 1, t / bounceTime));
		}
		
		// Keeps whatever alpha FadeOpacity has set, so the tint pulse and the fade don't overwrite
		// each other.
		c.a = r.color.a;
		return c;
		
	}
}
