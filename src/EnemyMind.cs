/*
 * Base for enemy turn logic. At start it finds its own sprite and the Player-tagged sprite, and it
 * reports alive and dying from its sprite. The default Think just reports completion straight
 * away.
 */
using UnityEngine;

public class EnemyMind : MonoBehaviour {

	public bool alive{get {return spriteController.alive;}}
	public bool dying{get {return spriteController.dying;}}

	protected SpriteController spriteController;
	protected SpriteController player;

	public string introSpeech;
	protected bool saidIntro;

	// Use this for initialization
	void Start () {
		spriteController = transform.GetComponent<SpriteController>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<SpriteController>();
		// With no intro text the intro turn is skipped.
		if (introSpeech == string.Empty)
			saidIntro = true;
	}

	public virtual void Think(NotifyComplete callback){
		callback();
	}
}
