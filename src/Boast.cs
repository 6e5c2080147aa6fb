/*
 * Sets up Boast with -15 morale damage, and Attr6 on both sides so a Boast can follow a Boast.
 */
using UnityEngine;

public class Boast : CardBase {

	// Use this for initialization
	void Start () {
		
		moraleDamage = -15;
		actionType = ActionType.Boast;
		
		combosInto.Add(Compattribute.Attr6);
		
		combosFrom.Add(Compattribute.Attr6);
	}
}
