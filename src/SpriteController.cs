/*
 * Drives one combatant sprite: idle swaying, lunging attacks, insults, boasts, speech, hit
 * flashes, selection pulsing and death. Health and morale live in a CreatureStats built in Start.
 * Ready must follow to record the sway centre. Execute runs an ActionPlan one action at a time:
 * each action sets executingAction, and its coroutine or speech callback clears it to let the next
 * action start. The material colour is shared through colorPriority: the selection pulse pauses
 * while it is above zero, a flash sets 10, and death waits for 8 or less, then sets 20.
 */
using UnityEngine;
using System.Collections;

public class SpriteController : MonoBehaviour {

	/// <summary>
	/// Poll interval for most coroutines; motion advances by Time.deltaTime, so durations do not
	/// depend on this value.
	/// </summary>
	const float WAIT_TIME = 0.01f;

	/// <summary>
	/// Centre of the idle sway, recorded by Ready.
	/// </summary>
	Vector3 midPos;

	/// <summary>
	/// Set while translateTo runs; attackTarget waits for it to clear, since both write
	/// transform.position.
	/// </summary>
	bool translating = false;

	bool _selected = false;
	/// <summary>
	/// True while a plan action runs. It is cleared by the end of attackTarget or MakeBoast, the
	/// last insult hit, the speech callback, or the default case.
	/// </summary>
	bool executingAction = false;

	/// <summary>
	/// Colour ownership: 0 lets the selection pulse draw, 10 marks a hit flash, and 20 is set once
	/// dying.
	/// </summary>
	public int colorPriority;

	CharacterState _state = CharacterState.Idle;

	public float healthPercent {
		get {
			return stats.healthPercent;
		}
	}

	public float moralePercent {
		get {
			return stats.moralePercent;
		}
	}

	public bool alive {
		get {
			return stats.alive;
		}
	}

	public bool dying {
		get {
			return _state == CharacterState.Dying;
		}
	}

	public bool selected {
		get {
			return _selected;
		}
	}

	SpeechController speechController;
	CreatureStats stats;

	public int maxHealth = 100;
	public int maxMorale = 100;

	public float waverDist = 0.02f;
	public float waverTime = 0.5f;

	public Transform healthGUI;
	public Transform moraleGUI;
	public Transform rageGUI;

	public Transform mouthPosition;
	public Transform selectionMarkerPosition;

	public GameObject insultFX;
	public GameObject strikeFX;
	public GameObject boastFX;

	public Font speechFont;
	
	public Texture IdleTex;
	public Texture IdleTexNormal;
	public Texture StrikeTex;
	public Texture StrikeTexNormal;
	public Texture VerbalTex;
	public Texture VerbalTexNormal;

	public MeshRenderer sword;

	public AudioClip physicalHit;
	public AudioClip verbalHit;
	public AudioClip threatSFX;
	public AudioClip boastSFX;
	public AudioClip boastHitSFX;
	public AudioClip deathSFX;

	Color baseColor;
	bool hasDied = false;

	public bool ready = false;

	// Use this for initialization
	protected void Start () {
		stats = new CreatureStats(maxHealth, maxMorale, 100);
		baseColor = renderer.material.color;
		// Gives each sprite its own sway width, between 0 and the Inspector value.
		waverDist = Random.Range(0, waverDist);
		speechController = GetComponent<SpeechController>();
	}

	public void Ready() {
		midPos = transform.position;
		ready = true;
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		// Nothing sways before Ready sets midPos, and a dead sprite stays still.
		if (!ready || !alive)
			return;

		if (!translating && _state == CharacterState.Idle)
		{
			// Swings to the opposite side of midPos. With midPos.x 0 and waverDist 0.02, a sprite
			// at -0.02 heads to 0.02.
			// Set first: a swing too short to see ends inside StartCoroutine and clears it.
			translating = true;
			StartCoroutine(translateTo(new Vector3(transform.position.x < midPos.x ? midPos.x + waverDist : midPos.x - waverDist, midPos.y, midPos.z)));
		}
	}

	public void Select() {
		// A second Select while already selected starts no second pulse.
		if (!_selected)
		{
			_selected = true;
			StartCoroutine(SelectedAnim());
		}
	}

	public void Deselect() {
		// SelectedAnim sees this at its next step, restores baseColor and stops.
		_selected = false;
	}

	public void SetIdleSprite() {
		renderer.material.mainTexture = IdleTex;
		renderer.material.SetTexture("_BumpMap", IdleTexNormal);
	}

	public void SetVerbalSprite() {
		renderer.material.mainTexture = VerbalTex;
		renderer.material.SetTexture("_BumpMap", VerbalTexNormal);
	}

	public void Execute(ActionPlan actionPlan, NotifyComplete callback)
	{
		StartCoroutine(ExecuteActionPlan(actionPlan, callback));
	}

	public void Boast(Damage damage, string text)
	{
		_state = CharacterState.Boasting;
		StartCoroutine(MakeBoast(damage, text));
	}

	public void Attack(SpriteController target, Damage damage)
	{
		_state = CharacterState.Attacking;
		StartCoroutine(attackTarget(target, damage));
	}

	public void Insult(SpriteController target, Damage damage, string text)
	{
		_state = CharacterState.Attacking;

		renderer.material.mainTexture = VerbalTex;
		renderer.material.SetTexture("_BumpMap", VerbalTexNormal);

		// Damage is applied each time the speech controller calls back, so the number of callbacks
		// sets how often the target is hit.
		speechController.addText(text, target.transform, (Vector3 x, bool y) => {
			target.TakeDamage(stats.AdjustDamage(damage));
			InsultHit(x, y);
		});
	}

	void InsultHit(Vector3 location, bool lastOne) {
		Destroy(Instantiate(insultFX, location, Quaternion.identity), 0.5f);
		AudioSource.PlayClipAtPoint(verbalHit, Camera.main.transform.position);

		// Only the final hit ends the action and returns the sprite to idle.
		if (lastOne) {
			renderer.material.mainTexture = IdleTex;
			renderer.material.SetTexture("_BumpMap", IdleTexNormal);
			_state = CharacterState.Idle;
			executingAction = false;
		}
	}

	public void TakeDamage(Damage d) 
	{
		// Flash colour: negative morale gives orange, physical above morale gives red, and
		// anything else gives green. Physical 5 with morale 3 flashes red; 0 and 0 flash green.
		if (d.morale < 0)
			StartCoroutine(FlashColor(new Color(1, .5f, 0)));
		else if (d.physical > d.morale)
			StartCoroutine(FlashColor(Color.red));
		else
			StartCoroutine(FlashColor(Color.green));

		// The numbers shown are what DealDamage returns, not the incoming damage.
		Damage remainder = stats.DealDamage(d);

		// A positive part shows in its own colour, red for physical and blue for morale; a negative sum
		// shows as its absolute value in yellow. For physical 5 and morale 3 it shows a red "5" and a blue "3".
		if (remainder.physical > 0)
			speechController.addText("<color=#AA2222>"+remainder.physical+"</color>", Color.black, SpeechType.Damage);

		if (remainder.morale > 0)
			speechController.addText("<color=#3588FF>"+remainder.morale+"</color>", Color.black, SpeechType.Damage);

		if (remainder.physical + remainder.morale < 0)
			speechController.addText("<color=#EEDD22>"+Mathf.Abs(remainder.physical + remainder.morale)+"</color>", Color.black, SpeechType.Damage);

		// The bars scale on x by the percentages, so at half health the health bar is 0.5 wide.
		healthGUI.localScale = new Vector3(stats.healthPercent, 0.5f, 1);
		moraleGUI.localScale = new Vector3(stats.moralePercent, 0.5f, 1);

		if (!alive)
			Die();
	}

	public void Die() {
		// Later hits after death start no second DeathAnim.
		if (!hasDied)
		{
			hasDied = true;
			StartCoroutine(DeathAnim());
		}
	}

	public void Speak(string text) {
		speechController.addText(text);
	}

	public void Speak(string text, NotifyComplete callback) {
		renderer.material.mainTexture = VerbalTex;
		renderer.material.SetTexture("_BumpMap", VerbalTexNormal);

		// The callback ignores the position and last flag and runs on every call from the speech
		// controller.
		speechController.addText(text, (Vector3 x, bool y) => {
			callback();
		});
	}

	IEnumerator ExecuteActionPlan(ActionPlan actionPlan, NotifyComplete callback)
	{
		// The loop ends when NextAction returns null.
		Action action = actionPlan.NextAction();

		while (action != null)
		{
			// Polls each frame until the running action clears executingAction before starting the
			// next.
			if (!executingAction)
			{
				executingAction = true;

				// A dead or dying target is skipped by clearing the flag at once, and the next
				// action is fetched.
				if (action.target.alive && !action.target.dying)
				{
					switch (action.actionType) {
						case ActionType.PhysicalAttack:
							Attack(action.target, action.damage);
							break;
						case ActionType.VerbalAttack:
							Insult(action.target, action.damage, action.speech);
							break;
						case ActionType.Threat:
							Insult(action.target, action.damage, action.speech);
							break;
						case ActionType.Insult:
							Insult(action.target, action.damage, action.speech);
							break;
						case ActionType.Boast:
							Boast(action.damage, action.speech);
							break;
						// Counters and victory speech have no animation here; default clears the
						// flag at once.
						case ActionType.PhysicalCounter:
							goto default;
						case ActionType.VerbalCounter:
							goto default;
						case ActionType.VictorySpeech:
							goto default;
						case ActionType.Speech:
							Speak(action.speech, () => {
								executingAction = false;
								renderer.material.mainTexture = IdleTex;
								renderer.material.SetTexture("_BumpMap", IdleTexNormal);
							});
							break;
						default:
							executingAction = false;
							break;
					}

					// The threat sound plays only for a plan with exactly this name.
					if (actionPlan.name == "Le Touché" && action.actionType == ActionType.Threat)
						AudioSource.PlayClipAtPoint(threatSFX, Camera.main.transform.position);
				}
				else
				{
					executingAction = false;
				}
				
				action = actionPlan.NextAction();
			}
			else
				yield return new WaitForEndOfFrame();
		}

		// Ensure last action is complete before notifying caller.
		while (executingAction)
			yield return new WaitForEndOfFrame();
		// Runs only after the last action has cleared its flag.
		callback();
	}

	IEnumerator translateTo(Vector3 dest)
	{
		Vector3 source = transform.position;
		float t = 0;
		
		// Vector3.Slerp clamps its factor, so after waverTime seconds the position equals dest. It
		// interpolates direction and length about the world origin, so the path can curve.
		while (transform.position != dest)
		{
			// Breaking on death still reaches the reset of translating below.
			if (!alive) {
				break;
			}
			
			transform.position = Vector3.Slerp(source, dest, t / waverTime);

			t += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		translating = false;
	}

	/// <summary>
	/// Moves another object to destination over 0.5 s along the same kind of slerp path.
	/// </summary>
	IEnumerator translateObjTo(GameObject obj, Vector3 destination)
	{
		Vector3 source = obj.transform.position;

		float t = 0;
		while (obj.transform.position != destination) 
		{
			obj.transform.position = Vector3.Slerp(source, destination, t / 0.5f);
			t += Time.deltaTime;
			yield return new WaitForSeconds(WAIT_TIME);
		}
	}

	IEnumerator attackTarget(SpriteController target, Damage damage) {
		// Stops 1 unit short of the target along the line between them: self at (0,0,0) and target
		// at (5,0,0) give (4,0,0).
		Vector3 targetPos = target.transform.position - 1 * (target.transform.position - transform.position).normalized;
		Vector3 source = transform.position;
		Vector3 localScale = transform.localScale;
	 
		float t = 0;

		while (translating)
			yield return new WaitForEndOfFrame();

		// The bars are hidden during the lunge and set back to red and yellow at the end.
		healthGUI.renderer.material.color = Color.clear;
		moraleGUI.renderer.material.color = Color.clear;
			
		renderer.material.mainTexture = StrikeTex;
		renderer.material.SetTexture("_BumpMap", StrikeTexNormal);

		if (sword != null)
			sword.enabled = true;

		// Doubles the x scale for the strike pose; the saved localScale is restored at the end.
		transform.localScale = new Vector3(2 * localScale.x, localScale.y, localScale.z);

		while (transform.position != targetPos) 
		{
			// The eased factor reaches 1 after 0.4 s, making the position equal targetPos exactly
			// so the loop ends.
			transform.position = Vector3.Lerp(source, targetPos, Lerps.EaseInOut(0, 1, t / 0.4f));
			t += Time.deltaTime;
			yield return new WaitForSeconds(WAIT_TIME);
		}

		// The hit lands at the end of the lunge, before the return trip.
		target.TakeDamage(stats.AdjustDamage(damage));
		Destroy(Instantiate(strikeFX, target.transform.position, Quaternion.identity), 1);
		
		AudioSource.PlayClipAtPoint(physicalHit, Camera.main.transform.position);

		t = 0;
		while (transform.position != source) 
		{
			transform.position = Vector3.Lerp(targetPos, source, Lerps.EaseInOut(0, 1, t / 0.4f));
			t += Time.deltaTime;
			yield return new WaitForSeconds(WAIT_TIME);
		}

		renderer.material.mainTexture = IdleTex;
		renderer.material.SetTexture("_BumpMap", IdleTexNormal);
		if (sword != null)
			sword.enabled = false;

		healthGUI.renderer.material.color = Color.red;
		moraleGUI.renderer.material.color = Color.yellow;
		transform.localScale = localScale;
		_state = CharacterState.Idle;
		executingAction = false;
	}

	IEnumerator MakeBoast(Damage d, string text) {
		SetVerbalSprite();

		int nwords = text.Split(new char[] {' '}).Length;

		speechController.addText(text, transform, (Vector3 x, bool y) => {
			nwords--;
			AudioSource.PlayClipAtPoint(boastHitSFX, Camera.main.transform.position);
		});

		while (nwords > 0)
			yield return new WaitForSeconds(WAIT_TIME);

		Destroy(Instantiate(boastFX, transform.position, Quaternion.identity), 1.5f);
		
		AudioSource.PlayClipAtPoint(boastSFX, Camera.main.transform.position);
		// The boast's Damage is applied to the boaster itself.
		TakeDamage(d);

		SetIdleSprite();

		executingAction = false;
	}

	IEnumerator FlashColor(Color c)
	{
		if (!alive)
			yield break;

		// A flash that starts during another returns to the priority from before both.
		int oldColorPri = colorPriority == 10 ? 0 : colorPriority;
		float t = 0;
		colorPriority = 10;
		renderer.material.color = c;

		// Color.Lerp clamps, so after 0.3 s the colour equals baseColor and the flash ends.
		while (renderer.material.color != baseColor)
		{
			renderer.material.color = Color.Lerp(c, baseColor, t / 0.3f);
			t += Time.deltaTime;
			yield return new WaitForSeconds(WAIT_TIME);
		}

		colorPriority = oldColorPri;
	}

	IEnumerator SelectedAnim() {
		float t = 0;
		Color c = Color.cyan;
		bool toC = true;

		while (true) 
		{
			// Leaves the colour to a flash or the death fade while they hold priority.
			if (colorPriority > 0)
			{
				yield return new WaitForSeconds(WAIT_TIME);
				continue;
			}

			if (toC)
			{
				renderer.material.color = Color.Lerp(baseColor, c, t / 0.5f);
				// The clamped factor reaches c exactly after 0.5 s and the direction flips, so one
				// full pulse takes about 1 s.
				if (renderer.material.color == c) 
				{
					toC = false;
					t = 0;
				}
			} 
			else
			{
				renderer.material.color = Color.Lerp(c, baseColor, t / 0.5f);
				if (renderer.material.color == baseColor)
				{
					toC = true;
					t = 0;
				}
			}

			t += Time.deltaTime;

			// Checked once per step, so deselection restores baseColor within one step.
			if (!_selected) {
				renderer.material.color = baseColor;
				break;
			}

			yield return new WaitForSeconds(WAIT_TIME);
		}
	}

	IEnumerator DeathAnim() {
		float t = 0;

		Vector3 pos = transform.position;
		// The sprite greys over 0.25 s, then sinks 3 units over 0.5 s.
		Vector3 dest = new Vector3(transform.position.x, transform.position.y - 3, transform.position.z);
		Color targetColor = new Color(0.3f, 0.3f, 0.3f, 1);

		_state = CharacterState.Dying;

		// Waits out a running flash at priority 10. Taking 20 then stops the selection pulse for
		// good.
		while (colorPriority > 8)
			yield return new WaitForSeconds(WAIT_TIME);

		colorPriority = 20;

		AudioSource.PlayClipAtPoint(deathSFX, Camera.main.transform.position);

		while (renderer.material.color != targetColor)
		{
			renderer.material.color = Color.Lerp(baseColor, targetColor, t / 0.25f);
			t += Time.deltaTime;
			yield return new WaitForSeconds(WAIT_TIME);
		}

		t = 0;
		while (transform.position != dest) 
		{
			transform.position = Vector3.Lerp(pos, dest, t / 0.5f);
			t += Time.deltaTime;
			yield return new WaitForSeconds(WAIT_TIME);
		}

		// Back to Idle so dying turns false; alive stays false, so Update keeps the sprite still.
		_state = CharacterState.Idle;
	}

	enum CharacterState {
		Idle,
		Attacking,
		Boasting,
		Dying
	}
}
