/*
 * Chooses a Spaniard's move from one random roll after the intro line: a self-boast for -10 morale
 * damage, a 10-point hit on the player, or an insult for 2 morale. The move is played by the
 * sprite as a one-item plan.
 */
using UnityEngine;

public class SpaniardMind : EnemyMind {

	private string[] minorInsults = new string[]{"Prideful Gascon!", "This work is too dirty for my sword", "I serve my king, and serve my grudge as well", "You are proud", 
		"Coward cur!", "How now, is this your courage?", "Buffoon"};
	private string[] boasts = new string[] {"No Frenchman can best the honor of Spain", "Strength from honor!", 
		"You'll never win", "Arras will fall soon after you"}; 

	public override void Think(NotifyComplete callback){
		Action act;
		float r = Random.value;
		if (!saidIntro){
			act = new Action(ActionType.Speech, player, new Damage(0, 0), introSpeech);
			saidIntro = true;
		}
		else if (r > 0.8f || spriteController.moralePercent < 0.3f){
			act = new Action(ActionType.Boast, spriteController, new Damage(0, -10), boasts[Random.Range(0, boasts.Length)]);
		}
		else if (r > 0.3f){
			act = new Action(ActionType.PhysicalAttack, player, new Damage(10, 0));
		}
		else {
			act = new Action(ActionType.VerbalAttack, player, new Damage(0, 2), minorInsults[Random.Range(0, minorInsults.Length)]);
		}

		ActionPlan plan = new ActionPlan(act);
		spriteController.Execute(plan, callback);
	}

}
