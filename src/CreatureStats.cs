/*
 * Tracks health, morale and rage against their maxima. Health and morale start full and rage
 * starts at zero. A creature counts as alive only while both health and morale are above zero.
 * DealDamage applies a hit, with each stat floored at zero, and returns what was actually applied.
 */
using UnityEngine;

public class CreatureStats {

	private int health;
	private int maxHealth;
	private int morale;
	private int maxMorale;
	private int rage;
	private int maxRage;

	public CreatureStats(int MaxHealth, int MaxMorale, int MaxRage){
		maxHealth = MaxHealth;
		health = maxHealth;
		maxMorale = MaxMorale;
		morale = maxMorale;
		maxRage = MaxRage;
		rage = 0;
	}

	public float healthPercent{
		get {return (float)health/maxHealth;}
	}

	public float moralePercent{
		get {return (float)morale/maxMorale;}
	}

	public float ragePercent{
		get {return (float)rage/maxRage;}
	}

	public bool alive{
		get {return (health <= 0 || morale <= 0)? false : true;}
	}

	public Damage DealDamage(Damage damage){

		// Morale over the maximum softens physical damage, down to a tenth at double the maximum.
		Damage d = new Damage(Mathf.RoundToInt(Mathf.Lerp(damage.physical, 0.1f * damage.physical, Mathf.Max(0, (float)(morale - maxMorale)/maxMorale))), damage.morale);
		// Example: with max morale 100 and morale 150 the factor is 0.5, so 20 physical becomes
		// round(Lerp(20, 2, 0.5)) = 11.
		health -= d.physical;

		if (health < 0)
			health = 0;

		// Negative morale damage raises morale and has no upper cap, which is how morale can go
		// over its maximum.
		morale -= d.morale;

		if (morale < 0)
			morale = 0;

		return d;
	}

	public Damage AdjustDamage(Damage damage){
		Damage d = new Damage(damage.physical, damage.morale);
		// Outgoing physical damage scales with morale, from a quarter at 0% to full at 100%; Lerp
		// clamps, so morale over the maximum adds nothing. Example: 20 at 60% gives Lerp(5, 20,
		// 0.6) = 14.
		d.physical = Mathf.RoundToInt(Mathf.Lerp(0.25f * d.physical, d.physical, moralePercent));
		return d;
	}
}

public enum ActionType {
	PhysicalAttack,
	VerbalAttack,
	Insult,
	Threat,
	Boast,
	VictorySpeech,
	PhysicalCounter,
	VerbalCounter,
	Speech
}

/// <summary>
/// A parameterless callback used for slides, draws, spawns and turn completion.
/// </summary>
public delegate void NotifyComplete();
public delegate void NotifyTextDestroyed(Vector3 location, bool lastOne);
