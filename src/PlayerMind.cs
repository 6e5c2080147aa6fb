/*
 * Picks what a fighter says and does on its turn. Think turns the cards in the hand's play area
 * into an ActionPlan. It first tries FindCombo's fixed card sequences and otherwise builds one
 * Action per card with a randomly chosen line, then empties the play area and hands the plan to
 * the SpriteController. SpeakMind and SpeakCelebration voice random lines through the same
 * SpriteController, and GetComboName previews a combo without touching the hand. The
 * SpriteController is looked up in Start, so every member that uses it depends on Start having run
 * first.
 */
using UnityEngine;

public class PlayerMind : MonoBehaviour {
	
	//PRIVATE
		//attached spriteController
		private SpriteController         spriteController;
	
		//speeches
		private string[] introSpeeches       = { "Ah! I shall be angy in a minute!...",
			                                     "I slaughter every man of you",
			                                     "Show your heels. Now!",
			                                     "What ho? Another enemy.",
			                                     "Let all who long for death hold up their hands!",
			                                     "I challenge the whole lot of you collectively!"             };
		/// <summary>
		/// These pools are indexed with Random.Range(0, Length), whose integer upper bound is
		/// exclusive, so any entry can be picked and none is out of range; each array needs at
		/// least one entry.
		/// </summary>
		private string[] minorInsults        = { "Base scoundrel!",
			                                     "Buffoon",
			                                     "Rascally flat-footed lout!",
			                                     "Googling frog",
			                                     "Sickly Greenhorn",
			                                     "Timid young apprentice",
			                                     "Piglet",
			                                     "Idiot",
			                                     "Mud bespattered fool",
			                                     "Beardless sprig",
			                                     "Good for nothing!"                                          };
	
		/// <summary>
		/// Used only by the third step of the Poke&amp;Prick combo.
		/// </summary>
		private string[] longInsults         = { "How urn-like, fat, and slow you are",
			                                     "You wriggle starch-white, my eel",
			                                     "Big-bellied, course. Sir Scullion!",
			                                     "Your wit is as slow as your strike",
			                                     "How now, is this your courage?",
			                                     "At your age? Fie!",
			                                     "Ah, the hero is in sulks!"                                  };
	
		private string[] threats             = { "I will cut off his ears and slit him up!",
			                                     "I shall carve you, Spanish Sausage, thus!",
			                                     "Taste my steel, not my boot",
			                                     "You shall feel a charming little stroke",
			                                     "If you go on, I shall feel myself constrained to cuff your face!"};
	
	
		private string[] boasts              = { "You face a true Gascon!",
			                                     "Death itself is hardly terrible",
			                                     "What now-- A hit? Not much!"                                       };
	
		/// <summary>
		/// Spoken only by the first step of the One-Two combo.
		/// </summary>
		private string[] attackSpeeches      = { "You are fat as a full moon",
			                                     "Taste my steel, not my boot",
			                                     "You shall feel a charming little stroke",
			                                     "Vengeance! Oho!"                                                    };
	
		/// <summary>
		/// Shared by SpeakCelebration and the Panache combo.
		/// </summary>
		private string[] victorySpeeches     = { "I walk among crowds and chattering groups, and make truths ring out like spurs",
			                                     "Calm? How can I be calm? I'll be frenetic, frantic--Raving mad! Oh, for an army to attack! A host!",
			                                     "I feel ten hearts in my breast; a dozen arms; Do not give me dwarves to cleave in two... No! Give me Giants!"      };
	
	//PUBLIC
		//alive status
		public bool alive { get { return spriteController.alive; } }
	
	// Use this for initialization
	void Start () {
		// Needs a SpriteController on the same GameObject; alive, SpeakMind, SpeakCelebration and
		// Think all dereference it.
		spriteController = transform.GetComponent<SpriteController>();
	}
	
	
	public void SpeakMind() {
		spriteController.SetVerbalSprite();
		// SetIdleSprite is passed as the completion callback, so the verbal sprite set just above
		// stays until the line has finished.
		spriteController.Speak(introSpeeches[Random.Range(0, introSpeeches.Length)], spriteController.SetIdleSprite);
	}

	/// <summary>
	/// Plays a random victory line, then returns to the idle sprite and calls back.
	/// </summary>
	public void SpeakCelebration(NotifyComplete callback) {
		spriteController.SetVerbalSprite();
		spriteController.Speak(victorySpeeches[Random.Range(0, victorySpeeches.Length)], () => {
			spriteController.SetIdleSprite();
			callback();
		});
	}
	//pass a deck, a target, and a callback
	public void Think(Hand hand, SpriteController target, NotifyComplete callback) {
		
		// A combo takes precedence: when the play matches one of FindCombo's sequences, the cards'
		// own damage values are ignored and the combo's fixed actions are used instead.
		ActionPlan plan = FindCombo(hand, target);
		
		//if we do not have a predefined combo
		if(plan == null) {
			plan = new ActionPlan();
			
			//go through the list of play cards and add attacks to the plan of attack
			foreach(CardBase card in hand.GetPlay() ) {
				// Cards whose type is none of Threat, Insult or Boast, such as physical attacks,
				// keep an empty line.
				string speech = string.Empty;
				if(card.actionType == ActionType.Threat ) {
					speech =  threats[Random.Range(0, threats.Length)];
				}
				else if (card.actionType == ActionType.Insult ) {
					speech = minorInsults[Random.Range(0, minorInsults.Length)];
				}
				else if (card.actionType == ActionType.Boast ) {
					speech = boasts[Random.Range(0, boasts.Length)];
				}
	
				// Each card contributes its own physical, morale and rage values, so a play of
				// three cards yields three actions in play order.
				Action action = new Action(card.actionType, target, 
				                  card.physicalDamage, 
				                  card.moraleDamage, 
				                  card.rageDamage,
				                  speech);
				plan.AddAction(action);
			}
		}
		
		//clear the play area once we're done using it
		hand.FlushPlay();
		
		// The play is flushed only after FindCombo and the loop have both read it; the callback is
		// handed on to Execute unchanged.
		spriteController.Execute(plan, callback);
	}
	
	/// <summary>
	/// Runs the same matching as Think but leaves the play area untouched. It returns the combo's
	/// name, or an empty string when the cards form none, and discards the ActionPlan it built.
	/// </summary>
	public string GetComboName(Hand hand, SpriteController target) {
		ActionPlan plan = FindCombo(hand, target);
		if(plan != null) {
			return plan.name;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Encodes each played card as one letter by its class and compares the whole string to fixed
	/// sequences, so both order and count matter. Slash then Thrust gives LH and matches One-Two,
	/// while Thrust then Slash gives HL and matches nothing. Cards of any other class add no
	/// letter, and null is returned when nothing matches.
	/// </summary>
	private ActionPlan FindCombo(Hand hand, SpriteController target) {
		//find the string of our play
		string playString = string.Empty;
		foreach( CardBase card in hand.GetPlay() ) {
			
			if(card is Insult) {
				playString += "I";
			}
			else if(card is Threat) {
				playString += "T";
			}
			else if (card is Boast) {
				playString += "B";
			}
			
			else if(card is Strike) {
				playString += "S";
			}
			else if(card is Slash) {
				playString += "L";
			}
			else if(card is Thrust) {
				playString += "H";
			}
		}
	
		// Stays null unless one branch below matches the whole string exactly.
		ActionPlan combo = null;
		//we are using purely strings to determine if we have combos here
		//a better way to do this might be to use a Trie but this is fast and easy to read
		if(playString == "LH") {
			combo = new ActionPlan("One-Two");
			combo.AddAction(new Action(ActionType.Insult,       target, 
			                           new Damage(0, 5),        
			                           attackSpeeches[Random.Range(0, attackSpeeches.Length)]    ));
			
			combo.AddAction(new Action(ActionType.PhysicalAttack,       target, 
			                           new Damage(25, 0)         ));
		}
		else if (playString == "TLIT") {
			combo = new ActionPlan("Íñigo");
			combo.AddAction(new Action(ActionType.Threat,       target, 
			                           new Damage(0, 6),        
			                           "I am Cyrano de Bergerac, you have no wits, prepare to die"     ));
			
			combo.AddAction(new Action(ActionType.PhysicalAttack,       target, 
			                           new Damage(50, 0)         ));
		}
		
		else if(playString == "BBB") {
			// Panache is a single Boast step whose Damage carries a negative second value, unlike
			// every other combo here.
			combo = new ActionPlan("Panache");
			combo.AddAction(new Action(ActionType.Boast,       target, 
			                           new Damage(0, -60),        
			                           victorySpeeches[Random.Range(0, victorySpeeches.Length)]     ));
	
		}
		else if(playString == "SIL") {
			// Poke&Prick is the only three-step combo and the only one whose first step is
			// physical.
			combo = new ActionPlan("Poke&Prick");
			combo.AddAction(new Action(ActionType.PhysicalAttack,     target, 
			                           new Damage(20, 20)    ));
			
			combo.AddAction(new Action(ActionType.PhysicalAttack,       target, 
			                           new Damage(25, 0)    ));
			combo.AddAction(new Action(ActionType.Insult,       target, 
			                           new Damage(0, 3),        
			                           longInsults[Random.Range(0, longInsults.Length)]     ));
	
		}
		else if(playString == "ITLH") {
			combo = new ActionPlan("Le Touché");
			combo.AddAction(new Action(ActionType.Threat,       target, 
			                           new Damage(0, 50),        
			                           "The poem ends, and I hit!"     ));
			
			combo.AddAction(new Action(ActionType.PhysicalAttack,       target, 
			                           new Damage(75, 0)         ));
		}
		
		else if(playString == "SIH") {
			combo = new ActionPlan("Cuff");
			combo.AddAction(new Action(ActionType.Threat,       target, 
			                           new Damage(0, 5),        
			                           "If you go on, I shall feel myself constrained to cuff your face!"       ));
			
			combo.AddAction(new Action(ActionType.PhysicalAttack,       target, 
			                           new Damage(20, 0)         ));
		}
		
		return combo;
	}
}
