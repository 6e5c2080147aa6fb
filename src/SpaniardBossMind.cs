/*
 * Chooses the boss's move from one random roll r. The intro is a boast aimed at itself with -100
 * morale damage. Below 40% morale it mostly boasts; otherwise it mostly attacks or insults the
 * player. Each move goes to the sprite as a one-item plan with the turn callback.
 */
using UnityEngine;

public class SpaniardBossMind : EnemyMind {

	private string[] minorInsults = new string[]{"Prideful Gascon!", "This work is too dirty for my sword", "I serve my king, and serve my grudge as well", "You are proud", 
		"Coward cur!", "How now, is this your courage?", "Tuck your tail and flee"};
	private string[] boasts = new string[] {"No Frenchman can best the honor of Spain", "Strength from honor!", 
		"I could do this in my sleep", "Arras will fall soon after you"}; 

	public override void Think(NotifyComplete callback){
		Action act;
		float r = Random.value;
		if (!saidIntro){
			act = new Action(ActionType.Boast, spriteController, new Damage(0, -100), introSpeech);
			saidIntro = true;
		}
		else if (spriteController.moralePercent < 0.4f){
			if (r > 0.4f)
				act = new Action(ActionType.Boast, spriteController, new Damage(0, -35), boasts[Random.Range(0, boasts.Length)]);
			else if (r > 0.2f)
				act = new Action(ActionType.PhysicalAttack, player, new Damage(10, 0));
			else act = new Action(ActionType.VerbalAttack, player, new Damage(0, 2), minorInsults[Random.Range(0, minorInsults.Length)]);
		}
		else if (r > 0.9f){
			act = new Action(ActionType.Boast, spriteController, new Damage(0, -40), boasts[Random.Range(0, boasts.Length)]);
		}
		else if (r > 0.45f){
			act = new Action(ActionType.PhysicalAttack, player, new Damage(10, 0));
		}
		else {
			act = new Action(ActionType.VerbalAttack, player, new Damage(0, 2), minorInsults[Random.Range(0, minorInsults.Length)]);
		}

		ActionPlan plan = new ActionPlan(act);
		spriteController.Execute(plan, callback);
	}

}
