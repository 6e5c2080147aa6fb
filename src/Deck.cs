/*
 * Each draw returns a random prefab from cards, with repeats allowed; the array itself never
 * changes.
 */
using UnityEngine;

public class Deck : MonoBehaviour {

	public GameObject[] cards;

	public Deck () {
	}
	
	public GameObject DrawNext(){
		return cards[Random.Range(0, cards.Length)];
	}
}
