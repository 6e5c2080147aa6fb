using UnityEngine;

/// <summary>
/// ExecuteActionPlan handles VerbalAttack, Insult and Threat the same way.
/// </summary>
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

public delegate void NotifyComplete();
/// <summary>
/// lastOne marks the final call for a text. InsultHit spawns its effect at location.
/// </summary>
public delegate void NotifyTextDestroyed(Vector3 location, bool lastOne);
