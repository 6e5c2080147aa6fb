/*
 * Base behaviour for a card in the hand: damage values, combo attributes, a flashing animation
 * while selected, and eased slides. Slides on one card wait on the moving flag, so they run one
 * after another, and the collider is off during a slide so clicks pass through. Subclasses fill
 * the values and combo lists in their own Start. CombosInto decides whether a card may follow this
 * one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardBase : MonoBehaviour {

	public enum Compattribute {Attr1, Attr2, Attr3, Attr4, Attr5, Attr6, Attr7, Attr8}

	public int physicalDamage;
	public int moraleDamage;
	public int rageDamage;

	public AudioClip slideSound;

	public ActionType actionType;

	/// <summary>
	/// One card may follow another when the earlier card's combosInto shares any attribute with the
	/// later card's combosFrom.
	/// </summary>
	[HideInInspector]
	public List<Compattribute> combosInto;
	[HideInInspector]
	public List<Compattribute> combosFrom;
	public bool selected = false;
	public bool moving = false;

	private bool markedForDeath = false;

	public bool selectable = true;


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Slides the card down and back over one second after the delay. Because markedForDeath is
	/// set, DoMove then destroys the object.
	/// </summary>
	public void KillYourself(float delay){
		markedForDeath = true;
		StartCoroutine(DoMove(transform.localPosition, transform.localPosition + new Vector3(0, -2, -1.5f), 1f, delay));
	}

	public void Select(){
		selected = true;
		StartCoroutine(SelectedAnim());
	}

	public void Deselect(){
		selected = false;
	}

	public void Enable(){
		selectable = true;
		renderer.material.color = Color.white;
	}

	public void Disable(){
		selectable = false;
		renderer.material.color = Color.gray;
	}

	/// <summary>
	/// Fades between gray and white every half second. Lerp clamps t at 1, so the colour reaches
	/// its end value exactly and the equality check flips direction. When selected is cleared, the
	/// colour resets to white and the loop ends.
	/// </summary>
	private IEnumerator SelectedAnim(){
		float t = 0;
		Color c = Color.white;
		SpriteRenderer r = GetComponent<SpriteRenderer>();
		bool toC = true;
		while (true){
			if (toC){
				r.color = Color.Lerp(Color.gray, c, t/0.5f);
				if (r.color == c){
					toC = false;
					t = 0;
				}
			}
			else{
				r.color = Color.Lerp(c, Color.gray, t/0.5f);
				if (r.color == Color.gray){
					toC = true;
					t = 0;
				}
			}
			t += Time.deltaTime;
			if (!selected){
				r.color = Color.white;
				break;
			}
			yield return new WaitForSeconds(.01f);
		}
	}

	public void Move(Vector3 start, Vector3 end, float time, float delay = 0){
		StartCoroutine(DoMove(start, end, time, delay));
	}

	public void Move(Vector3 start, Vector3 end, float time, float delay, NotifyComplete callback){
		StartCoroutine(DoMove(start, end, time, delay, callback));
	}

	private IEnumerator DoMove(Vector3 start, Vector3 end, float time, float delay, NotifyComplete callback = null){
		float t = 0;

		// Waits until any earlier slide on this card has finished.
		while (moving){
			yield return new WaitForSeconds(.01f);
		}

		moving = true;

		collider.enabled = false;

		while (t < delay){
			t += Time.deltaTime;
			yield return new WaitForSeconds(.01f);
		}

		t = 0;

		if (slideSound != null)
			AudioSource.PlayClipAtPoint(slideSound, Camera.main.transform.position);
		
		// The loop ends only when the position equals end exactly.
		while (transform.localPosition != end){
			transform.localPosition = Vector3.Lerp(start, end, Lerps.EaseInOut(0, 1, t / time));
			t += Time.deltaTime;
			yield return new WaitForSeconds(.01f);
		}

		collider.enabled = true;
		moving = false;

		// The callback runs before a marked card is destroyed.
		if (callback != null)
			callback();

		if (markedForDeath)
			Destroy(gameObject);
	}

	/// <summary>
	/// Example: Slash leads into Attr1 and Attr3, and Thrust takes Attr3, so
	/// Slash.CombosInto(Thrust) is true.
	/// </summary>
	public bool CombosInto(CardBase card){
		foreach (Compattribute attr in combosInto){
			if (card.combosFrom.Contains(attr))
				return true;
		}
		return false;
	}
}
