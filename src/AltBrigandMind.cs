/*
 * Picks one move per turn. The first turn is the intro line. After that a coin flip chooses
 * between a 10-point physical hit on the player and a random insult that does 1 morale damage. The
 * move is wrapped in a one-item plan and passed to the sprite with the turn callback.
 */
using UnityEngine;

public class AltBrigandMind : EnemyMind {

	private string[] minorInsults = new string[]{"Prideful Gascon!", "You are a country lout who... has got no gloves!", "This work is too dirty for my sword", "Swaggering southerner", "Country bumpkin"};
	
	public override void Think(NotifyComplete callback){
		Action act;
		
		if (!saidIntro){
			act = new Action(ActionType.Speech, player, new Damage(0, 0), introSpeech);
			saidIntro = true;
		}
		else if (Random.value > 0.5f){
			act = new Action(ActionType.PhysicalAttack, player, new Damage(10, 0));
		}
		else {
			act = new Action(ActionType.VerbalAttack, player, new Damage(0, 1), minorInsults[Random.Range(0, minorInsults.Length)]);
		}

		ActionPlan plan = new ActionPlan(act);
		spriteController.Execute(plan, callback);
	}

}
