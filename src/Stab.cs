using UnityEngine;

public class Stab : CardBase {

	// Use this for initialization
	void Start () {
		
		physicalDamage = 25;
		actionType = ActionType.PhysicalAttack;

		// Follows only cards offering Attr1 and leads into Attr2.
		combosInto.Add(Compattribute.Attr2);

		combosFrom.Add(Compattribute.Attr1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
