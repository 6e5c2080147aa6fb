/*
 * Fades the renderer of fadeObj, or the renderer of its TextMesh if it has one, between
 * initialColor and targetColor by running coroutines. Start sets the starting colour and can fade
 * in, optionally after delayStart seconds. Fades run one at a time through the shared fading flag:
 * a DoFade started during another waits until that one clears the flag. An automatic fade back is
 * timed from the fade-in call, so it must cover the delay and the fade time before the hold
 * begins.
 */
using UnityEngine;
using System.Collections;

public class Fader : MonoBehaviour {

	public float fadeTime = 0.6f;
	public bool fadeInOnLoad = true;
	/// <summary>
	/// Zero or less means no automatic fade back. A positive value is how many seconds the target
	/// colour holds after the fade in.
	/// </summary>
	public float fadeOutAfter = -1;

	public Color initialColor;
	public Color targetColor;

	public GameObject fadeObj;
	public float delayStart;

	/// <summary>
	/// Shared by every DoFade on this component, so only one fade writes the colour at a time.
	/// </summary>
	bool fading = false;
	Renderer r;

	// Use this for initialization
	void Start () {

		TextMesh tMesh = fadeObj.GetComponent<TextMesh>();
		if (tMesh != null)
			r = tMesh.renderer;
		else
			r = fadeObj.renderer;

		r.material.color = initialColor;

		if (fadeInOnLoad) 
		{
			if (delayStart > 0)
				FadeIn(delayStart);
			else
				FadeIn();
		}
	}

	public void FadeIn() {
		StartCoroutine(DoFade(initialColor, targetColor));

		// The fade back is timed from now, so fadeTime is added. With fadeTime 0.6 and
		// fadeOutAfter 2, it starts 2.6 s later.
		if (fadeOutAfter > 0)
			StartCoroutine(DoFadeAfter(targetColor, initialColor, fadeOutAfter + fadeTime));
	}

	public void FadeIn(float delay) {
		StartCoroutine(DoFadeAfter(initialColor, targetColor, delay));

		if (fadeOutAfter > 0)
			StartCoroutine(DoFadeAfter(targetColor, initialColor, fadeOutAfter + delay + fadeTime));
	}

	public void FadeOut() {
		StartCoroutine(DoFade(targetColor, initialColor));
	}

	public void FadeTo(Color c)
	{
		// The start colour is read at call time, not when the queued fade actually begins.
		StartCoroutine(DoFade(r.material.color, c));
	}

	IEnumerator DoFade(Color initial, Color target)	{

		while (fading == true)
			yield return new WaitForSeconds(0.01f);

		fading = true;
		float t = 0;
		
		// Color.Lerp clamps its factor, so once t reaches fadeTime the colour equals target
		// exactly and the loop ends. t advances by frame time, not by the 0.01 s waits.
		while (r.material.color != target)
		{
			r.material.color = Color.Lerp(initial, target, t / fadeTime);
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.01f);
		}

		fading = false;
	}

	IEnumerator DoFadeAfter(Color initial, Color target, float delay) {

		float t = 0;
		while (t < delay)
		{
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.01f);
		}

		StartCoroutine(DoFade(initial, target));
	}
}
