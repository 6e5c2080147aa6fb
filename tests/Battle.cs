using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The engine stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's battle scene, level 0, through the stand-in's host driver.
/// </summary>
static class Battle {

	// Loads a fresh battle; setUp may change the scene before its first frame. Returns at the player's first turn.
	public static BattleScene Load(System.Action<BattleScene> setUp = null) {
		BattleScene scene = null;
		Host.AddLevel(0, () => scene = BattleScene.Build());
		Application.LoadLevel(0);
		if (setUp != null)
			setUp(scene);
		scene.Settle();
		return scene;
	}

	public static GameObject[] Cards(BattleScene s, params string[] names) {
		return names.Select(n => s.deck.cards.First(c => c.name == n)).ToArray();
	}

	public static void Click(BattleScene s, Component target) {
		s.Click(target);
		s.Settle();
	}

	// Targets the enemy, puts the first hand card in play and plays it.
	public static void PlayFirstCard(BattleScene s, SpriteController target) {
		Click(s, target);
		Click(s, s.hand[0]);
		Click(s, s.playButton);
	}

	// A hand of the test's own, dealt these cards of the deck, each started.
	public static List<CardBase> Deal(BattleScene s, Hand hand, params string[] names) {
		List<CardBase> dealt = new List<CardBase>();
		foreach (GameObject card in Cards(s, names)) {
			hand.Insert(card, delegate {});
			dealt.Add(Object.FindObjectsOfType<CardBase>().Last());
		}
		Host.Frame();
		return dealt;
	}
}
