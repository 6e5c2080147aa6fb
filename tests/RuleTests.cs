/*
 * The first three tests and the last build CreatureStats or an ActionPlan directly, with no scene.
 * The other tests load a battle and either click through it or make extra Hands on the scene's
 * deck under the manager's HandHolder. Those hands are filled with Battle.Deal, so combos and
 * selectability can be checked without playing a card.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests {

	[Fact]
	public void AdjustDamageScalesPhysicalDamageByMoraleBetweenAQuarterAndAll() {
		CreatureStats stats = new CreatureStats(100, 100, 100);
		Assert.Equal(20, stats.AdjustDamage(new Damage(20, 0)).physical);
		stats.DealDamage(new Damage(0, 50));
		// After 50 points of morale damage, the same 20 physical damage comes out as 12.
		Assert.Equal(12, stats.AdjustDamage(new Damage(20, 0)).physical);
	}

	[Fact]
	public void MoraleOverTheMaximumSoftensPhysicalDamage() {
		CreatureStats stats = new CreatureStats(100, 100, 100);
		// Negative morale damage raises morale, here above its maximum.
		stats.DealDamage(new Damage(0, -50));
		stats.DealDamage(new Damage(20, 0));
		// Only 11 of the 20 points land, which leaves 89 of 100 health.
		Assert.Equal(0.89f, stats.healthPercent);
	}

	[Fact]
	public void AFighterDiesAtNoHealthOrNoMoraleAndMoraleStopsAtNoneButNotAtTheMaximum() {
		CreatureStats wounded = new CreatureStats(100, 100, 100), shaken = new CreatureStats(100, 100, 100), proud = new CreatureStats(100, 100, 100);
		wounded.DealDamage(new Damage(100, 0));
		shaken.DealDamage(new Damage(0, 150));
		proud.DealDamage(new Damage(0, -50));

		Assert.False(wounded.alive);
		Assert.False(shaken.alive);
		// Morale is clamped at zero after 150 points of damage against 100, while the proud
		// fighter's morale goes past the maximum to 1.5.
		Assert.Equal(0, shaken.moralePercent);
		Assert.True(proud.alive);
		Assert.Equal(1.5f, proud.moralePercent);
	}

	[Fact]
	public void EachComboSequenceGivesItsNameAndNoOtherPlayDoes() {
		BattleScene s = Battle.Load();
		var plays = new Dictionary<string, string[]> {
			{"One-Two", new[] {"Slash", "Thrust"}},
			{"Íñigo", new[] {"Threat", "Slash", "Insult", "Threat"}},
			{"Panache", new[] {"Boast", "Boast", "Boast"}},
			{"Poke&Prick", new[] {"Strike", "Insult", "Slash"}},
			{"Le Touché", new[] {"Insult", "Threat", "Slash", "Thrust"}},
			{"Cuff", new[] {"Strike", "Insult", "Thrust"}},
			{"", new[] {"Strike", "Insult", "Slash", "Thrust"}}};

		foreach (KeyValuePair<string, string[]> play in plays) {
			// Each play gets its own new hand, which shares the scene's deck.
			Hand hand = new Hand(s.deck, s.manager.HandHolder);
			foreach (CardBase card in Battle.Deal(s, hand, play.Value))
				hand.Select(card);
			// Every card was taken into the play, so each one in the sequence was still selectable
			// when it was chosen.
			Assert.Equal(play.Value.Length, hand.GetPlay().Count);
			Assert.Equal(play.Key, s.manager.cyranoMind.GetComboName(hand, s.enemies[0]));
		}
	}

	[Fact]
	public void APlayWithNoComboIsOneActionPerCardWithThatCardsDamage() {
		BattleScene s = Battle.Load(b => b.deck.cards = Battle.Cards(b, "Thrust", "Stab"));
		SpriteController target = s.enemies[0];

		Battle.Click(s, s.hand.First(c => c is Thrust));
		Battle.Click(s, s.hand.First(c => c is Stab));
		Battle.Click(s, s.playButton);

		// A Thrust and a Stab with no combo leave the target at half health.
		Assert.Equal(0.5f, target.healthPercent);
	}

	[Fact]
	public void AfterEachCardExactlyTheCardsItCombosIntoStaySelectable() {
		BattleScene s = Battle.Load();
		string[] all = {"Strike", "Slash", "Thrust", "Stab", "Insult", "Threat", "Boast"};
		string[] into = {"Stab Insult", "Thrust Stab Insult", "Stab Insult", "Slash", "Slash Thrust Threat", "Strike Slash", "Boast"};

		for (int i = 0; i < all.Length; i++) {
			Hand hand = new Hand(s.deck, s.manager.HandHolder);
			// Deals one of each kind plus a second copy of kind i, chooses that copy, then checks
			// which of the first seven stay selectable. For example, after a Stab only the Slash
			// does.
			List<CardBase> cards = Battle.Deal(s, hand, all.Append(all[i]).ToArray());
			hand.Select(cards.Last());
			// Instantiated cards carry a "(Clone)" suffix, which is stripped before comparing
			// names.
			Assert.Equal(into[i], string.Join(" ", cards.Take(all.Length).Where(c => c.selectable).Select(c => c.name.Replace("(Clone)", ""))));
		}
	}

	[Fact]
	public void AFullHandHoldsNoMoreThanThreeOfOneCard() {
		BattleScene s = Battle.Load(b => b.deck.cards = Battle.Cards(b, Enumerable.Repeat("Strike", 99).Append("Slash").ToArray()));

		// Ninety-nine Strikes and one Slash still yield only three Strikes, so the other two cards
		// of the five are Slashes.
		Assert.Equal(3, s.hand.Count(c => c is Strike));
		Assert.Equal(2, s.hand.Count(c => c is Slash));
	}

	[Fact]
	public void TheTextWriterTypesTagsWholeWithTheirClosersAfterTheTypedTextToTheEnd() {
		BattleScene s = Battle.Load();
		TextMesh mesh = s.defeatText.GetComponent<TextMesh>();
		List<string> shown = new List<string>();
		// Two tags side by side, and closers at the very end.
		s.defeatText.text = "ab<b><color=#AA2222>cd</color></b>";
		s.defeatText.enabled = true;

		// Runs 60 frames and records each text that differs from the last one recorded.
		for (int i = 0; i < 60; i++) {
			Host.Frame();
			if (mesh.text != (shown.Count > 0 ? shown.Last() : string.Empty))
				shown.Add(mesh.text);
		}

		// The third step adds both opening tags and both closers at once, with only the typed c
		// between them.
		Assert.Equal(new[] {"a", "ab", "ab<b><color=#AA2222>c</color></b>", "ab<b><color=#AA2222>cd</color></b>"}, shown);
		Assert.True(s.defeatShown);
	}

	[Fact]
	public void AnActionTheSpriteDoesNotCarryOutAndTheVictoryLineStillCallBack() {
		BattleScene s = Battle.Load();
		ActionPlan plan = new ActionPlan();
		// A zero-damage PhysicalCounter is expected to finish the plan all the same.
		plan.AddAction(new Action(ActionType.PhysicalCounter, s.enemies[0], new Damage(0, 0)));
		bool planDone = false, celebrated = false;

		s.cyrano.Execute(plan, () => planDone = true);
		s.manager.cyranoMind.SpeakCelebration(() => celebrated = true);
		// Allows 600 frames for both the plan and the celebration to call back.
		for (int i = 0; i < 600; i++)
			Host.Frame();

		Assert.True(planDone);
		Assert.True(celebrated);
	}

	[Fact]
	public void AnActionPlanGivesItsActionsInTheOrderAddedThenNull() {
		Action first = new Action(ActionType.PhysicalAttack, null, new Damage(10, 0)), second = new Action(ActionType.Insult, null, new Damage(0, 2));
		ActionPlan plan = new ActionPlan();
		plan.AddAction(first);
		plan.AddAction(second);

		Assert.Same(first, plan.NextAction());
		Assert.Same(second, plan.NextAction());
		// Once every action has been handed out, the plan returns null.
		Assert.Null(plan.NextAction());
	}
}
