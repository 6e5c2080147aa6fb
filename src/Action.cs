/*
 * Holds one combat move: the acting type, the target sprite, a physical and morale damage pair, a
 * separate rage amount and an optional spoken line. Each constructor sets rage to zero unless a
 * rage value is passed, and speech stays null unless one is given.
 */
using UnityEngine;

/// <summary>
/// Damage is a struct, so every Action and every caller holds its own copy of the pair.
/// </summary>
public struct Damage{
	
	public int physical;
	public int morale;
	
	public Damage(int p, int m){
		physical = p;
		morale = m;
	}
}

public class Action{

	public ActionType actionType;
	public SpriteController target;
	public Damage damage;
	public int rageDamage;
	public string name;
	public string speech;

	public Action(ActionType actionType, SpriteController target, Damage damage){
		this.actionType = actionType;
		this.target = target;
		this.damage = damage;
		rageDamage = 0;
	}
	
	public Action(ActionType actionType, SpriteController target, Damage damage, string Speech){
		this.actionType = actionType;
		this.target = target;
		this.damage = damage;
		rageDamage = 0;
		speech = Speech;
	}

	public Action(ActionType actionType, SpriteController target, int physicalDamage, int moraleDamage, int rageDamage){
		this.actionType = actionType;
		this.target = target;
		this.damage = new Damage(physicalDamage, moraleDamage);
		this.rageDamage = rageDamage;
	}
	
	public Action(ActionType actionType, SpriteController target, int physicalDamage, int moraleDamage, int rageDamage, string Speech){
		this.actionType = actionType;
		this.target = target;
		this.damage = new Damage(physicalDamage, moraleDamage);
		this.rageDamage = rageDamage;
		speech = Speech;
	}

	/// <summary>
	/// Builds a multi-line, tab-indented summary. string.Format prints a null speech as empty text.
	/// </summary>
	public override string ToString()
	{
		return string.Format("{0} : \n\t Target: {1} \n\t Damage: {2} (p), {3} (m), {4} (r) \n\t Speech: {5}", 
		                     this.actionType, this.target.name, damage.physical, damage.morale, 
		                     rageDamage, speech);
	}

}
