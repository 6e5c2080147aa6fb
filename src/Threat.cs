/*
 * Sets up Threat with 4 morale damage. It follows cards offering Attr4 and leads into cards taking
 * Attr2 or Attr5, such as Slash and Strike.
 */
using UnityEngine;

public class Threat : CardBase {

	// Use this for initialization
	void Start () {
	
		moraleDamage = 4;
		actionType = ActionType.Threat;

		combosInto.Add(Compattribute.Attr2);
		combosInto.Add(Compattribute.Attr5);
		combosFrom.Add(Compattribute.Attr4);
	}
}
