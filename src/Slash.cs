/*
 * Sets up Slash with 20 physical damage. It can follow a card offering Attr2 and can lead into
 * cards taking Attr1 or Attr3.
 */
using UnityEngine;

public class Slash : CardBase {

	// Use this for initialization
	void Start () {
	
		physicalDamage = 20;
		actionType = ActionType.PhysicalAttack;

		combosInto.Add(Compattribute.Attr1);
		combosInto.Add(Compattribute.Attr3);

		combosFrom.Add(Compattribute.Attr2);
	}
}
