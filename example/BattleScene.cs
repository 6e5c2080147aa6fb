/*
 * Builds the battle level in code, then lets a driver read and advance it. Build creates the
 * camera, three effect prefabs, Cyrano in the scene, four enemy prefabs, two spawners, the
 * BattleManager with its deck, arrow, fader and popup, three tagged buttons and a disabled defeat
 * text. It wires the manager to Cyrano, the enemy prefabs, hand holder, arrow, fader and popup.
 * Objects passed through Prefab leave the scene list, so they never start and the
 * FindObjectsOfType queries below do not see them. The properties read live state from the scene,
 * and Settle and Click move the simulation forward through Host.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// The host's part of the battle scene: builds it from the game's own classes, as the engine would load it,
/// with blank placeholders for art, sounds and the font. Level 0 of the example.
/// </summary>
public class BattleScene {

	public CyranoController cyrano;
	// Brigand, AltBrigand, Spaniard, SpaniardBoss.
	public GameObject[] enemyPrefabs;
	public EnemySpawner[] spawners;
	public BattleManager manager;
	public Deck deck;
	public PopupBar popup;
	public Collider playButton;
	public Collider deselectButton;
	public TextWriter defeatText;
	public UI_NextButton nextButton;

	/// <summary>
	/// These placeholder instances are shared: every fighter and card gets these same objects.
	/// </summary>
	Font font = new Font();
	Texture blank = new Texture();
	AudioClip silence = new AudioClip();
	/// <summary>
	/// Insult, strike and boast effect prefabs. Fighter reads them by index 0 to 2, so Build must
	/// fill this before the first Fighter call.
	/// </summary>
	GameObject[] effects;

	public static BattleScene Build() {
		BattleScene s = new BattleScene();
		// Camera.main finds this object when click points are turned into rays.
		new GameObject("Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);
		s.effects = new GameObject[] {Prefab(new GameObject("InsultFX")), Prefab(new GameObject("StrikeFX")), Prefab(new GameObject("BoastFX"))};

		s.cyrano = s.Fighter<CyranoController>("Cyrano", "Player", new Vector3(-3, 0, 0));
		s.cyrano.gameObject.AddComponent<PlayerMind>();
		// The spawners below pick these prefabs by index: 0 and 2 go to the first spawner, 1 and 3
		// to the second.
		s.enemyPrefabs = new GameObject[] {
			s.Enemy<BrigandMind>("Brigand", "Your purse, Gascon, or your life!"),
			s.Enemy<AltBrigandMind>("AltBrigand", "A hundred men against one poet!"),
			s.Enemy<SpaniardMind>("Spaniard", "For the king of Spain!"),
			s.Enemy<SpaniardBossMind>("SpaniardBoss", "Arras shall be ours!")};
		s.spawners = new EnemySpawner[] {
			Spawner(new Vector3(7, 0, 0), new Vector3(1.5f, 0, 0), new GameObject[] {s.enemyPrefabs[0], s.enemyPrefabs[2]}),
			Spawner(new Vector3(9, 0, 0), new Vector3(3.5f, 0, 0), new GameObject[] {s.enemyPrefabs[1], s.enemyPrefabs[3]})};

		GameObject battle = new GameObject("Battle", typeof(BattleManager));
		s.manager = battle.GetComponent<BattleManager>();
		s.manager.cyrano = s.cyrano;
		// This reads the PlayerMind added to Cyrano just above, so that line must come first.
		s.manager.cyranoMind = s.cyrano.GetComponent<PlayerMind>();
		s.manager.enemyPrefabs = s.enemyPrefabs;
		// Only level 0 gets a builder, in Program.Main. Loading level 1 leaves an empty scene and
		// ends the example's input loop.
		s.manager.nextScene = 1;
		s.manager.HandHolder = new GameObject("Hand");
		s.manager.HandHolder.transform.position = new Vector3(0, -3, 0);
		// The deck is a child of the Battle object and sits at its origin.
		s.deck = Child(battle, "Deck", new Vector3(0, 0, 0), typeof(Deck)).GetComponent<Deck>();
		s.deck.cards = new GameObject[] {s.Card<Strike>(), s.Card<Slash>(), s.Card<Thrust>(), s.Card<Stab>(), s.Card<Insult>(), s.Card<Threat>(), s.Card<Boast>()};
		s.manager.selectionMarker = new GameObject("Arrow", typeof(SelectionArrow), typeof(SpriteRenderer)).GetComponent<SelectionArrow>();

		GameObject curtain = new GameObject("Curtain", typeof(MeshRenderer), typeof(Fader));
		s.manager.fader = curtain.GetComponent<Fader>();
		s.manager.fader.fadeObj = curtain;
		s.manager.fader.initialColor = Color.black;
		s.manager.fader.targetColor = Color.clear;

		GameObject popup = new GameObject("Popup", typeof(PopupBar));
		// The bar starts at y 6 and is shown at y 4. Program.Show prints the popup text only while
		// the bar sits at that show position.
		popup.transform.position = new Vector3(0, 6, 0);
		s.popup = s.manager.popup = popup.GetComponent<PopupBar>();
		s.popup.showPosition = new GameObject("PopupShown").transform;
		s.popup.showPosition.position = new Vector3(0, 4, 0);
		s.popup.textMesh = Child(popup, "PopupText", new Vector3(0, 0, 0), typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();

		s.deselectButton = Button("DeselectButton", new Vector3(2, -3.5f, 0), typeof(Collider)).GetComponent<Collider>();
		s.playButton = Button("PlayCardButton", new Vector3(3, -3.5f, 0), typeof(Collider)).GetComponent<Collider>();
		s.nextButton = Button("NextButton", new Vector3(4, 3, 0), typeof(UI_NextButton), typeof(SpriteRenderer), typeof(MeshCollider)).GetComponent<UI_NextButton>();
		s.nextButton.loadLevelID = -1;
		// The Next button starts invisible, and its collider is off so clicks skip it. defeatShown
		// reads this collider, so the button counts as shown only once the collider is enabled
		// again.
		s.nextButton.GetComponent<SpriteRenderer>().color = Color.clear;
		s.nextButton.GetComponent<MeshCollider>().enabled = false;

		GameObject text = new GameObject("DefeatText", typeof(TextWriter), typeof(MeshRenderer), typeof(TextMesh));
		text.transform.position = new Vector3(0, 2, 0);
		s.defeatText = text.GetComponent<TextWriter>();
		// Disabled, so Host.Frame neither starts nor updates it for now.
		s.defeatText.enabled = false;
		s.defeatText.charDelay = 0.02f;
		s.defeatText.text = "Cyrano has fallen. <color=#AA2222>The Gascon</color> will rise again.";
		s.defeatText.nextButton = s.nextButton;
		return s;
	}

	/// <summary>
	/// True once the player may act: the player's turn is open, the target arrow shows and no card moves.
	/// </summary>
	public bool playerCanAct {
		get {
			// All five conditions must hold. The card check scans every card in the scene, so a
			// card that is still sliding keeps Settle running.
			return manager.running && manager.turn == -1 && !manager.waitingForAction && manager.selectionMarker.isVisible
				&& !Object.FindObjectsOfType<CardBase>().Any(c => c.moving);
		}
	}

	/// <summary>
	/// True once the defeat text is typed and the Next button shows.
	/// </summary>
	public bool defeatShown {
		get { return defeatText.enabled && nextButton.GetComponent<MeshCollider>().enabled; }
	}

	// The cards as a screen shows them, left to right: the hand, then the cards in play.
	public CardBase[] hand {
		// Prefab cards are out of the scene, so only placed cards count. An index changes whenever
		// a card's x changes, so Program reads this again for each command.
		get { return Object.FindObjectsOfType<CardBase>().OrderBy(c => c.transform.position.x).ToArray(); }
	}

	public SpriteController[] enemies {
		// Lists each scene object that has an EnemyMind, in creation order, through its
		// SpriteController. Index N is the target of the enemy N command.
		get { return Object.FindObjectsOfType<EnemyMind>().Select(m => m.GetComponent<SpriteController>()).ToArray(); }
	}

	/// <summary>
	/// Runs frames until the player can act again, or the battle has ended (a level was loaded, or the defeat
	/// has played out); two simulated minutes at most.
	/// </summary>
	public void Settle(System.Action afterFrame = null) {
		// 7200 frames at 1/60 s each make the two minutes. manager != null ends the loop once a
		// load has destroyed the Battle object, because a destroyed object compares equal to null.
		// The conditions are checked before each frame, so a scene that is already settled runs no
		// frame at all.
		for (int i = 0; i < 7200 && manager != null && !playerCanAct && !defeatShown; i++) {
			Host.Frame();
			if (afterFrame != null)
				afterFrame();
		}
	}

	public void Click(Component target) {
		// Presses the mouse for one frame at the target's world position. Physics.Raycast then
		// picks the collider there, so an overlapping collider nearer the camera would take the
		// click instead.
		Host.Click(target.transform.position);
	}

	T Fighter<T>(string name, string tag, Vector3 position) where T : SpriteController {
		GameObject o = new GameObject(name, typeof(T), typeof(SpeechController), typeof(MeshRenderer), typeof(Collider));
		o.tag = tag;
		o.transform.position = position;
		// Raycast uses localScale as the collider box, so this also makes the click area 1 wide
		// and 2 tall.
		o.transform.localScale = new Vector3(1, 2, 1);
		T sprite = o.GetComponent<T>();
		sprite.healthGUI = Child(o, "Health", new Vector3(0, 1.3f, 0), typeof(MeshRenderer));
		sprite.moraleGUI = Child(o, "Morale", new Vector3(0, 1.2f, 0), typeof(MeshRenderer));
		// Mouth, marker and bubble children have only a Transform and act as points. The
		// SpeechController below shares this same mouth point.
		sprite.mouthPosition = Child(o, "Mouth", new Vector3(0.2f, 0.6f, 0));
		sprite.selectionMarkerPosition = Child(o, "Marker", new Vector3(0, 1.6f, 0));
		sprite.insultFX = effects[0];
		sprite.strikeFX = effects[1];
		sprite.boastFX = effects[2];
		sprite.speechFont = font;
		sprite.IdleTex = sprite.IdleTexNormal = sprite.StrikeTex = sprite.StrikeTexNormal = sprite.VerbalTex = sprite.VerbalTexNormal = blank;
		sprite.physicalHit = sprite.verbalHit = sprite.threatSFX = sprite.boastSFX = sprite.boastHitSFX = sprite.deathSFX = silence;
		SpeechController speech = o.GetComponent<SpeechController>();
		speech.mouth = sprite.mouthPosition;
		speech.speechBubble = Child(o, "Bubble", new Vector3(0.5f, 1.8f, 0));
		speech.speechFont = font;
		speech.characterSize = 0.1f;
		speech.hangTime = 1;
		speech.atkHangTime = 0.5f;
		return sprite;
	}

	GameObject Enemy<T>(string name, string intro) where T : EnemyMind {
		// Enemies use the base SpriteController and are built at the origin. The mind is added
		// before Prefab, so clones of the prefab carry it too.
		GameObject o = Fighter<SpriteController>(name, "Enemy", new Vector3(0, 0, 0)).gameObject;
		o.AddComponent<T>().introSpeech = intro;
		return Prefab(o);
	}

	GameObject Card<T>() where T : CardBase {
		GameObject o = new GameObject(typeof(T).Name, typeof(T), typeof(SpriteRenderer), typeof(Collider));
		o.tag = "Card";
		// This is also the card's click box, 0.2 wide and 0.35 tall.
		o.transform.localScale = new Vector3(0.2f, 0.35f, 1);
		o.GetComponent<T>().slideSound = silence;
		return Prefab(o);
	}

	static EnemySpawner Spawner(Vector3 position, Vector3 location, GameObject[] enemies) {
		GameObject o = new GameObject("Spawner", typeof(EnemySpawner));
		o.transform.position = position;
		// The local offset is location - position, so the child lands at the world location. For
		// the first spawner, 1.5 - 7 gives -5.5 locally, which is 1.5 in the world.
		Child(o, "EnemyLocation", location - position);
		EnemySpawner spawner = o.GetComponent<EnemySpawner>();
		spawner.Enemies = enemies;
		// One entry per enemy, from 0 to Length - 1: two enemies give {0, 1}, and an empty array
		// gives an empty one.
		spawner.spawnRounds = Enumerable.Range(0, enemies.Length).ToArray();
		return spawner;
	}

	static GameObject Button(string tag, Vector3 position, params System.Type[] types) {
		GameObject o = new GameObject(tag, types);
		// The tag and the name are the same string.
		o.tag = tag;
		o.transform.position = position;
		o.transform.localScale = new Vector3(0.8f, 0.4f, 1);
		return o;
	}

	static Transform Child(GameObject parent, string name, Vector3 localPosition, params System.Type[] types) {
		Transform t = new GameObject(name, types).transform;
		t.parent = parent.transform;
		// The parent is set first and localPosition afterwards, so the offset counts from the
		// parent and not from the world origin.
		t.localPosition = localPosition;
		return t;
	}

	static GameObject Prefab(GameObject o) {
		Host.MakePrefab(o);
		return o;
	}
}
