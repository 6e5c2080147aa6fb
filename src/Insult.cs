using UnityEngine;

public class Insult : CardBase {

	// Use this for initialization
	void Start () {
	
		moraleDamage = 2;
		actionType = ActionType.Insult;

		// Can lead into three attribute groups but follows only cards offering Attr1.
		combosInto.Add(Compattribute.Attr2);
		combosInto.Add(Compattribute.Attr3);
		combosInto.Add(Compattribute.Attr4);

		combosFrom.Add(Compattribute.Attr1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
