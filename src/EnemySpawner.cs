/*
 * Spawns its enemies in order, one for each listed round. spawnRounds and Enemies share an index,
 * and current points at the next entry. The new enemy slides from the spawner to its EnemyLocation
 * child over half a second, is readied, and then the callback fires.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawner : MonoBehaviour {

	public GameObject[] Enemies;
	public int[] spawnRounds;

	private Transform spawnTarget;
	private int current;

	private GameObject currentEnemy;

	// Use this for initialization
	void Start () {
		spawnTarget = transform.FindChild("EnemyLocation");
	}

	public GameObject SpawnNext(int currentRound, NotifyComplete callback){
		if (current >= spawnRounds.Length)
			return null;

		// Only the next entry is checked. For example, spawnRounds {0, 2} spawns in rounds 0 and 2
		// and nothing in round 1.
		if (spawnRounds[current] == currentRound){
			current++;
			currentEnemy = Instantiate(Enemies[current-1], transform.position, Quaternion.identity) as GameObject;
			StartCoroutine(MoveIntoPosition(callback));
			return currentEnemy;
		}
		return null;
	}

	private IEnumerator MoveIntoPosition(NotifyComplete callback){
		float t = 0;
		// Lerp clamps t/0.5 at 1, so the position reaches the target exactly and the loop ends.
		while (currentEnemy.transform.position != spawnTarget.position){
			currentEnemy.transform.position = Vector3.Lerp(transform.position, spawnTarget.position, t / 0.5f);
			t += Time.deltaTime;
			yield return new WaitForSeconds(.01f);
		}
		
		currentEnemy.GetComponent<SpriteController>().Ready();

		callback();
	}
}
