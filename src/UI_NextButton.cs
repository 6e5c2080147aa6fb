/*
 * A continue button that stays inactive until Show. Show enables its MeshCollider, fades the
 * sprite from clear to grey over 0.35 s, then pulses it between grey and white. After Show, a left
 * click whose ray hits a collider tagged NextButton loads a scene: loadLevelID -1 reloads the
 * current scene, and any other value loads that index.
 */
using UnityEngine;
using System.Collections;

public class UI_NextButton : MonoBehaviour {

	public int loadLevelID;
	bool ready = false;

	SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!ready)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
			// Only the first collider hit is checked, so another collider in front blocks the
			// click.
			if (Physics.Raycast(ray, out hit) && hit.collider.transform.tag == "NextButton")
			{
				if (loadLevelID == -1)
					Application.LoadLevel(Application.loadedLevel);
				else
					Application.LoadLevel(loadLevelID);
			}
		}
	}

	public void Show() {
		GetComponent<MeshCollider>().enabled = true;
		StartCoroutine(FadeIn());
		ready = true;
	}

	IEnumerator FadeIn() {
		float t = 0;
		// Grey has alpha 1, so the fade ends once the clamped Lerp reaches it after 0.35 s.
		while (spriteRenderer.color.a < 1)
		{
			spriteRenderer.color = Color.Lerp(Color.clear, Color.grey, t / 0.35f);
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.01f);
		}
		StartCoroutine(Flash());
	}

	IEnumerator Flash() {
		float t = 0;
		bool up = true;

		while (true)
		{
			spriteRenderer.color = Color.Lerp(up ? Color.grey : Color.white, up ? Color.white : Color.grey, t / 0.4f);
			t += Time.deltaTime;
			
			// The direction flips only at an exact endpoint, reached when the clamped factor hits
			// 1; each half cycle takes 0.4 s.
			if (up && spriteRenderer.color == Color.white || !up && spriteRenderer.color == Color.grey)
			{
				up = !up;
				t = 0;
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
