/*
 * Sets up Strike with 10 physical damage. It follows a card offering Attr5, such as Threat, and
 * leads into cards taking Attr1.
 */
using UnityEngine;

public class Strike : CardBase {

	// Use this for initialization
	void Start () {
	
		physicalDamage = 10;
		actionType = ActionType.PhysicalAttack;

		combosInto.Add(Compattribute.Attr1);

		combosFrom.Add(Compattribute.Attr5);
	}
}
