using UnityEngine;
using System.Linq;
using Xunit;

/// <summary>
/// One test a job of the battle scene, played by clicks as a user plays it.
/// </summary>
public class JobTests {

	/// <summary>
	/// The deck for tests that need the first card in hand to be one of these four.
	/// </summary>
	static readonly string[] blades = {"Strike", "Slash", "Thrust", "Stab"};

	[Fact]
	public void BattleStartSpawnsTheRoundAndDrawsAFullHand() {
		BattleScene s = Battle.Load();

		Assert.True(s.playerCanAct);
		Assert.Equal(new[] {"Brigand(Clone)", "AltBrigand(Clone)"}, s.enemies.Select(e => e.name));
		// Each enemy must already stand within 0.05 of its spawner's EnemyLocation child by the
		// player's first turn.
		for (int i = 0; i < 2; i++)
			Assert.InRange(s.enemies[i].transform.position.x - s.spawners[i].transform.FindChild("EnemyLocation").position.x, -0.05f, 0.05f);
		Assert.Equal(5, s.hand.Length);
		Assert.All(s.hand, c => Assert.True(c.selectable && !c.selected));
	}

	[Fact]
	public void ClickingAnEnemyTargetsItAndMovesTheArrowOverIt() {
		BattleScene s = Battle.Load();
		// The first enemy is targeted before any click.
		Assert.True(s.enemies[0].selected);

		Battle.Click(s, s.enemies[1]);

		Assert.True(s.enemies[1].selected);
		Assert.False(s.enemies[0].selected);
		Vector3 arrow = s.manager.selectionMarker.transform.position, marker = s.enemies[1].selectionMarkerPosition.position;
		Assert.True(s.manager.selectionMarker.isVisible);
		Assert.InRange(arrow.x - marker.x, -0.05f, 0.05f);
		// The band is lopsided: the arrow may sit up to 0.3 below the marker but no more than 0.05
		// above it.
		Assert.InRange(arrow.y - marker.y, -0.3f, 0.05f);
	}

	[Fact]
	public void ChosenCardsGoIntoPlayLeaveOnlyTheirCombosSelectableAndNameTheCombo() {
		// With only these two names in the deck, the hand of five can hold nothing but Slash and
		// Thrust.
		BattleScene s = Battle.Load(b => b.deck.cards = Battle.Cards(b, "Slash", "Thrust"));
		CardBase slash = s.hand.First(c => c is Slash), thrust = s.hand.First(c => c is Thrust);

		Battle.Click(s, slash);
		Assert.True(slash.selected);
		// Once Slash is chosen, the other Slashes in hand turn unselectable and the Thrusts stay
		// selectable.
		Assert.All(s.hand.Where(c => c != slash), c => Assert.Equal(c is Thrust, c.selectable));
		Battle.Click(s, thrust);
		Assert.Equal(s.popup.showPosition.position, s.popup.transform.position);
		Assert.Equal("One-Two", s.popup.textMesh.text);

		// Deselect takes back only the last card, Thrust, so Slash is still chosen and the popup
		// leaves its show position.
		Battle.Click(s, s.deselectButton);
		Assert.False(thrust.selected);
		Assert.NotEqual(s.popup.showPosition.position, s.popup.transform.position);
		// Clicking the chosen Slash again releases it, so the hand is back as it was at the start.
		Battle.Click(s, slash);
		Assert.All(s.hand, c => Assert.True(c.selectable && !c.selected));
	}

	[Fact]
	public void PlayingABladeHurtsTheTargetAndTheHandIsDrawnFullAgain() {
		// Cyrano does not waver, so each idle swing ends as soon as it starts.
		BattleScene s = Battle.Load(b => {
			b.deck.cards = Battle.Cards(b, blades);
			b.cyrano.waverDist = 0;
		});
		SpriteController target = s.enemies[0];
		CardBase card = s.hand[0];

		Battle.PlayFirstCard(s, target);

		Assert.True(target.healthPercent < 1);
		// Unity's overloaded equality makes a destroyed object compare equal to null, so this
		// checks that the played card was destroyed.
		Assert.True(card == null);
		// The hand has been refilled to five.
		Assert.Equal(5, s.hand.Length);
	}

	[Fact]
	public void EnemiesSpeakTheirIntroThenActOnCyranoAfterThePlayer() {
		BattleScene s = Battle.Load(b => b.deck.cards = Battle.Cards(b, blades));
		// Health and morale each start at 1, so they sum to 2, and a drop in either one after the
		// enemies' turn shows that they acted.
		Assert.Equal(2, s.cyrano.healthPercent + s.cyrano.moralePercent);

		Battle.PlayFirstCard(s, s.enemies[0]);

		Assert.True(s.cyrano.healthPercent + s.cyrano.moralePercent < 2);
	}

	[Fact]
	public void ADeadEnemyLeavesTheTurnOrderAndTheNextRoundSpawns() {
		BattleScene s = Battle.Load(b => {
			b.deck.cards = Battle.Cards(b, "Thrust", "Stab");
			// With a maximum health of 1, any hit kills.
			b.enemyPrefabs[0].GetComponent<SpriteController>().maxHealth = 1;
			b.enemyPrefabs[1].GetComponent<SpriteController>().maxHealth = 1;
		});
		SpriteController brigand = s.enemies[0];

		Battle.PlayFirstCard(s, brigand);

		Assert.False(brigand.alive);
		Assert.True(s.cyrano.healthPercent + s.cyrano.moralePercent < 2, "the enemy after the dead one still acts");
		// Two cards, so that the hand draws two and waits for the last before the player acts.
		Battle.Click(s, s.enemies.First(e => e.alive));
		Battle.Click(s, s.hand.First(c => c is Thrust));
		Battle.Click(s, s.hand.First(c => c is Stab));
		Battle.Click(s, s.playButton);
		// By now the dead enemy's object has been destroyed.
		Assert.True(brigand == null);
		Assert.Equal(new[] {"Spaniard(Clone)", "SpaniardBoss(Clone)"}, s.enemies.Select(e => e.name));
		for (int i = 0; i < 2; i++)
			Assert.InRange(s.enemies[i].transform.position.x - s.spawners[i].transform.FindChild("EnemyLocation").position.x, -0.05f, 0.05f);
	}

	[Fact]
	public void WinningTheLastRoundLoadsTheNextScene() {
		BattleScene s = Battle.Load(b => {
			b.deck.cards = Battle.Cards(b, "Thrust", "Stab");
			b.cyrano.maxHealth = 1000;
			foreach (GameObject enemy in b.enemyPrefabs)
				enemy.GetComponent<SpriteController>().maxHealth = 1;
		});

		// Every enemy dies to one play, and the high health keeps Cyrano alive meanwhile. The loop
		// stops once the manager is destroyed by the next level loading, and four plays cover both
		// rounds of two enemies.
		for (int i = 0; i < 4 && s.manager != null; i++)
			Battle.PlayFirstCard(s, s.enemies.First(e => e.alive));

		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void DefeatTypesTheTextAndNextStartsANewBattle() {
		BattleScene s = Battle.Load(b => {
			b.deck.cards = Battle.Cards(b, blades);
			// With 1 health and 1 morale, the enemies' first turn defeats Cyrano.
			b.cyrano.maxHealth = b.cyrano.maxMorale = 1;
		});

		Battle.PlayFirstCard(s, s.enemies[0]);

		Assert.True(s.defeatShown);
		// The writer has finished, since the mesh shows the whole defeat text.
		Assert.Equal(s.defeatText.text, s.defeatText.GetComponent<TextMesh>().text);
		Battle.Click(s, s.nextButton);
		// Next reloads level 0, so the old manager is destroyed and a new BattleManager exists.
		Assert.True(s.manager == null);
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(Object.FindObjectOfType<BattleManager>());
	}
}
