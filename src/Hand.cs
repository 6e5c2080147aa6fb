/*
 * Manages the player's cards in two lists: cards held in hand, and play, the cards picked for the
 * next move in the order they were picked. Selecting moves a card from the hand to a fanned play
 * stack and greys out hand cards that can't follow the newest pick; deselecting reverses this.
 * DrawToFull tops the hand up to five cards from the Deck, and FlushPlay destroys the played
 * cards. A hand slot's local x is index times 0.25 minus 1, plus 0.1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hand{

	private List<GameObject> cards;
	private List<GameObject> play;
	private GameObject cardHolder;
	private Deck deck;

	private int _maxSize = 5;
	private int drawing;

	private float base_offset = 0.25f;

	public Hand(Deck d, GameObject cardHolder){
		deck = d;
		this.cardHolder = cardHolder;
		cards = new List<GameObject>();
		play = new List<GameObject>();
	}

	/// <summary>
	/// Cards in play have already left cards, so this is true once no selectable card is left in
	/// hand and no played card is still sliding.
	/// </summary>
	public bool playReady{
		get{
			foreach (GameObject obj in cards){
				CardBase card = obj.GetComponent<CardBase>();
				if (card.selectable && !play.Contains(obj))
					return false;
			}
			foreach (GameObject obj in play){
				CardBase card = obj.GetComponent<CardBase>();
				if (card.moving)
					return false;
			}
			return true;
		}
	}

	public bool canPlay{
		get {return play.Count > 0;}
	}

	public int maxSize{get{return _maxSize;}}

	public void Insert(GameObject card, NotifyComplete callback){
		// Slot offset: with 2 cards held, p = 2 * 0.25 - 1 = -0.5.
		float p = (cards.Count * base_offset) - 1f;
		GameObject c = Object.Instantiate(card, new Vector3(cardHolder.transform.position.x + p, cardHolder.transform.position.y, 
				cardHolder.transform.position.z), cardHolder.transform.rotation) as GameObject;
		// The card starts off to the side of its slot and slides in; the delay staggers each new
		// card by 0.1 seconds per card already held.
		c.transform.Translate(new Vector3(-5, 1.2f, -2.5f));
		c.transform.parent = cardHolder.transform;
		c.GetComponent<CardBase>().Move(c.transform.localPosition, new Vector3(p + .1f, 0.2f, -0.5f), 0.6f, cards.Count * 0.1f, callback);
		cards.Add(c);
	}

	/// <summary>
	/// A deselected card goes back to the end of the hand, not to its old slot.
	/// </summary>
	private void ReInsert(GameObject card){
		float p = (cards.Count * base_offset) - 1f;
		Debug.Log("Card Parent Pos: " + card.transform.parent.position);
		Debug.Log("Card Pos: " + card.transform.position);
		card.GetComponent<CardBase>().Move(card.transform.localPosition, new Vector3(p + .1f, 0.2f, -0.5f), 0.3f, 0);
		cards.Add(card);
	}

	public void Remove(GameObject card){
		cards.Remove(card);
		// play.IndexOf staggers destruction by pick order. For a card that is not in play it gives
		// -1, a negative delay that DoMove skips at once.
		card.GetComponent<CardBase>().KillYourself(play.IndexOf(card) * 0.1f);
	}

	public void DrawToFull(NotifyComplete callback){
		if (cards.Count < maxSize){
			DisableAll();
			while (cards.Count < maxSize){
				GameObject card = deck.DrawNext();
				int count = 0;
				while (true){
					for (int i = 0; i < cards.Count; i++){
						// Unity names instances after their prefab plus a suffix, so StartsWith
						// counts the copies already held, including cards inserted earlier in this
						// loop.
						if (cards[i].name.StartsWith(card.name))
							count++;
					}
					// At most three copies of a card are held; a fourth copy is drawn again.
					if (count < 3){
						drawing++;
						// drawing counts the slides still in flight, and each one's landing is
						// reported to OnFinishedDrawing.
						Insert(card, () => OnFinishedDrawing(callback));
						break;
					}
					else{
						card = deck.DrawNext();
						count = 0;
					}
				}
			}
		}
		else callback();
	}

	private void OnFinishedDrawing(NotifyComplete callback){
		// Every inserted card calls back, but only the last one to land enables cards and fires the
		// callback.
		if (--drawing == 0){
			EnableAll();
			callback();
		}
	}

	public void Select(CardBase card){
		if (!card.selectable)
			return;
		card.Select();
		AddToPlay(card);
	}

	public void Deselect(CardBase card){
		card.Deselect();
		RemoveFromPlay(card);
	}

	public void Deselect(GameObject card){
		this.Deselect(card.GetComponent<CardBase>()); 
	}

	public void DeselectLastCard(){
		if (play.Count == 0)
			return;
		Deselect(play[play.Count - 1]);
	}

	private void AddToPlay(CardBase card){
		// The index is taken before removal so the cards to its right can close the gap.
		int index = cards.IndexOf(card.gameObject);

		play.Add(card.gameObject);
		cards.Remove(card.gameObject);

		// Later picks draw above earlier ones.
		card.renderer.sortingOrder = 10 + play.Count;

		// The first pick sits at x 0.56, and each later pick sits 0.045 further right and 0.015
		// higher.
		card.Move(card.transform.localPosition, new Vector3(0.56f + (0.045f * (play.Count - 1)), 
			card.transform.localPosition.y + (0.015f * (play.Count - 1)) - 0.01f, card.transform.localPosition.z), 0.3f);

		DisableIncompatible(card);

		ShiftPositionsFrom(index);
	}

	private void RemoveFromPlay(CardBase card){
		play.Remove(card.gameObject);
		ReInsert(card.gameObject);

		// Compatibility is judged only against the newest card left in play.
		if (play.Count > 0)
			DisableIncompatible(play[play.Count - 1]);
		else EnableAll();
	}

	private void ShiftPositionsFrom(int startIndex){
		for (int i = startIndex; i < cards.Count; i++){
			float p = (i * base_offset) - 1f;
			cards[i].GetComponent<CardBase>().Move(cards[i].transform.localPosition, new Vector3(p + .1f, 0.2f, -0.5f), 0.2f);
		}
	}

	private void EnableAll(){
		foreach (GameObject card in cards){
			card.GetComponent<CardBase>().Enable();
		}
	}

	private void DisableAll(){
		foreach (GameObject card in cards){
			card.GetComponent<CardBase>().Disable();
		}
	}

	private void DisableIncompatible(CardBase card){
		foreach (GameObject obj in cards){
			CardBase c = obj.GetComponent<CardBase>();
			// Cards in play stay enabled; a hand card stays enabled only if the given card combos
			// into it.
			if (!play.Contains(obj) && !card.CombosInto(c))
				c.Disable();
			else c.Enable();
		}
	}

	public List<CardBase> GetPlay(){
		List<CardBase> c = new List<CardBase>();
		foreach (GameObject o in play){
			c.Add(o.GetComponent<CardBase>());
		}
		return c;
	}

	public void FlushPlay(){
		// Remove reads play.IndexOf to get its delay, so play must still hold the cards until the
		// range is cleared after the loop.
		for (int i = 0; i < play.Count; i++){
			Remove(play[i]);
		}
		play.RemoveRange(0, play.Count);
		EnableAll();
	}

	private void DisableIncompatible(GameObject cardObj){
		DisableIncompatible(cardObj.GetComponent<CardBase>());
	}
}
