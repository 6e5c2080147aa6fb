/*
 * Runs the battle's turn loop from Update. turn is -1 for the player and otherwise indexes the
 * enemies list. While waitingForAction is set, Update only hides the marker. ActionComplete clears
 * the flag and calls NextTurn. An empty enemy list spawns the next round, and a round that spawns
 * nothing ends in victory. A dead player ends the fight in defeat. During the player's turn,
 * clicks pick a target and cards, and the play button hands the hand to the player mind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleManager : MonoBehaviour{
	
	private struct EnemySpawnPath{
		public Transform SpawnPoint;
		public Transform DestinationPoint;

		public EnemySpawnPath(Transform spawnPoint, Transform destinationPoint){
			SpawnPoint = spawnPoint;
			DestinationPoint = destinationPoint;
		}

	}

	public SpriteController cyrano;
	public PlayerMind cyranoMind;

	public GameObject HandHolder;
	public GameObject[] enemyPrefabs;
	public SelectionArrow selectionMarker;
	public Fader fader;
	public PopupBar popup;

	public int nextScene;

	/// <summary>
	/// -1 is the player's turn; 0 and above index enemies.
	/// </summary>
	public int turn = -1;
	public bool running = true;

	private SpriteController selectedTarget;
	private List<GameObject> enemies;
	private Hand playerHand;
	public bool waitingForAction;
	/// <summary>
	/// Counts spawned enemies still sliding into place; ActionsComplete lowers it, and at zero the
	/// round can begin.
	/// </summary>
	private int waitingForActions;

	private int currentRound = -1;
	private EnemySpawner[] enemySpawns;

	void Start(){
		enemies = new List<GameObject>();
		playerHand = new Hand(GetComponentInChildren<Deck>(), HandHolder);

		enemySpawns = FindObjectsOfType<EnemySpawner>();
	}

	void Update(){
		if (!running)
			return;

		if (waitingForAction){
			selectionMarker.Hide();
		}
		else if (enemies.Count == 0){
			currentRound++;
			StartCoroutine(SpawnEnemies());
			// StartCoroutine runs SpawnEnemies up to its first yield at once, so the new round's
			// enemies are already in the list here.
			if (enemies.Count > 0)
				cyranoMind.SpeakMind();
		}
		else if (turn == -1){
			if (!cyrano.alive){
				StartCoroutine(EndCombat(false));
				return;
			}
			if (selectedTarget != null)
				SelectEnemy(selectedTarget.gameObject);
			else SelectEnemy(enemies[0]);
			GetPlayerAction();
		}
		else{
			// An object without an EnemyMind is dropped. Stepping turn back makes NextTurn land on
			// the enemy that moves into its slot.
			EnemyMind thinker = enemies[turn].GetComponent<EnemyMind>();
			if (thinker == null){
				enemies.RemoveAt(turn--);
				NextTurn();
			}
			else if (thinker.alive){
				waitingForAction = true;
				thinker.Think(ActionComplete);
			}
			else{
				// While the enemy's death is still playing out, the loop waits here frame after
				// frame.
				if (thinker.dying)
					return;
				// The 1.5 second delay leaves the corpse visible after it leaves the list; the turn steps
				// back so the enemy that moves into its place still acts.
				Destroy(enemies[turn], 1.5f);
				enemies.RemoveAt(turn--);
				NextTurn();
			}
		}
	}

	private void GetPlayerAction(){
		// A target that died since the last frame is cleared, so the combo name and the play
		// button see no target.
		if (selectedTarget != null && !selectedTarget.alive){
			DeselectEnemy();
			selectedTarget = null;
		}

		if (Input.GetMouseButtonDown(0)){
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit)){
				string tag = hit.collider.transform.tag;
				if (tag == "Enemy"){
					// Only a different enemy causes a deselect first; clicking the current target
					// just selects it again.
					if (selectedTarget != null && hit.collider.gameObject != selectedTarget.gameObject){
						DeselectEnemy();
					}
					SelectEnemy(hit.collider.gameObject);
				}
				else if (tag == "Card"){
					CardBase card = hit.collider.transform.GetComponent<CardBase>();
					if (card.selected){
						playerHand.Deselect(card);
						popup.Hide();
					}
					else{
						playerHand.Select(card);
						popup.Show(cyranoMind.GetComboName(playerHand, selectedTarget));
					}
				}
				else if (tag == "DeselectButton"){
					playerHand.DeselectLastCard();
					popup.Show(cyranoMind.GetComboName(playerHand, selectedTarget));
				}
				else if (tag == "PlayCardButton" && selectedTarget != null && playerHand.canPlay){
					waitingForAction = true;
					cyranoMind.Think(playerHand, selectedTarget, ActionComplete);
					DeselectEnemy();
					popup.Hide();
				}
			}
		}
	}

	private void SelectEnemy(GameObject enemy){
		selectedTarget = enemy.GetComponent<SpriteController>();
		selectedTarget.Select();
		selectionMarker.transform.position = selectedTarget.selectionMarkerPosition.position;
		selectionMarker.Show();
	}

	private void DeselectEnemy(){
		selectedTarget.Deselect();
		selectionMarker.Hide();
	}

	public void ActionComplete(){
		waitingForAction = false;
		NextTurn();
	}

	/// <summary>
	/// Each spawner calls this once. The call that brings the count to zero runs ActionComplete,
	/// which clears the wait and advances the turn.
	/// </summary>
	public void ActionsComplete(){
		waitingForActions--;
		if (waitingForActions == 0){
			ActionComplete();
		}
	}

	private void NextTurn(){
		// Wraps to the player after the last enemy. For example, with 2 enemies turn 1 becomes -1
		// and -1 becomes 0.
		turn = turn + 1 >= enemies.Count ? -1 : turn + 1;
		if (selectedTarget != null)
			DeselectEnemy();
		if (turn == -1){
			waitingForAction = true;
			// Input stays blocked until the hand is refilled and every new card has landed.
			playerHand.DrawToFull(() => waitingForAction = false);
		}
		else{
			selectionMarker.Hide();
		}

	}

	private IEnumerator SpawnEnemies(){
		waitingForAction = true;
		for (int i = 0; i < enemySpawns.Length; i++){
			GameObject nextEnemy = enemySpawns[i].SpawnNext(currentRound, ActionsComplete);
			if (nextEnemy != null)
				enemies.Add(nextEnemy);
		}
		if (enemies.Count == 0){
			StartCoroutine(EndCombat(true));
			yield break;
		}
		// Set after all spawns so that the callbacks, which come only after the slide coroutines
		// yield, count down from the full number.
		waitingForActions = enemies.Count;
		while (waitingForAction){
			yield return new WaitForFixedUpdate();
		}
		cyrano.Ready();
	}

	/// <summary>
	/// Clearing running stops Update at once. A victory waits 5 seconds for the celebration, then
	/// both outcomes fade for 2.5 seconds. A victory loads nextScene; a defeat enables the
	/// TextWriter.
	/// </summary>
	private IEnumerator EndCombat(bool victorious){
		running = false;
		float t = 0;
		if (victorious){
			cyranoMind.SpeakCelebration(ActionComplete);
			while (t < 5){
				t += Time.deltaTime;
				yield return new WaitForFixedUpdate();
			}
			t = 0;
		}
		fader.FadeOut();
		while (t < 2.5f){
			t += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		if (victorious)
			Application.LoadLevel(nextScene);
		else FindObjectOfType<TextWriter>().enabled = true;
	}
}
