/*
 * Sets up Thrust with 25 physical damage. It follows a card offering Attr3, such as Slash or
 * Insult, and leads into cards taking Attr1.
 */
using UnityEngine;

public class Thrust : CardBase {

	// Use this for initialization
	void Start () {
		
		physicalDamage = 25;
		actionType = ActionType.PhysicalAttack;
		
		combosInto.Add(Compattribute.Attr1);
		
		combosFrom.Add(Compattribute.Attr3);
	}
}
