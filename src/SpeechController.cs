/*
 * Shows a character's speech as floating words. Each addText call splits its text at spaces into
 * one TextMesh per word, grouped in a SpeechGroup that SpeechController ticks every frame and
 * drops once the group reports empty. Words appear one by one at the mouth and pop into a wrapped
 * layout at the speech bubble. They then fade out after hangTime or, when given a target, fly to
 * it after atkHangTime. Each finished word reports to its group, which destroys all its word
 * objects after the last one and forwards each report to the caller's callback if one was given.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeechController : MonoBehaviour {
	
	public Transform mouth;
	public Transform speechBubble;
	public Font speechFont;
	public float characterSize;
	public float hangTime;
	public float atkHangTime;
	
	private List<SpeechGroup> texts;
	/// <summary>
	/// Number of groups still animating; a group leaves the list in the same Update in which it
	/// becomes empty.
	/// </summary>
	public int Count {
		get { return texts.Count; }
	}
	
	// Use this for initialization
	void Start () {
		texts = new List<SpeechGroup>();
	}
	
	// Update is called once per frame
	void Update () {
		// Indices of finished groups are collected first and removed from the highest down, so
		// each removal doesn't shift the indices still waiting to be removed.
		List<int> removal = new List<int>();
		for(int i = 0; i < texts.Count; i++) {
			texts[i].Update();
			if(texts[i].empty) {
				removal.Add (i);
			}
		}
		
		for(int i = removal.Count - 1; i >= 0; i--) {
			texts.RemoveAt(removal[i]);
		}
	}
	
	//Simply to display a word above a sprite
	public void addText( string text ) {
		texts.Add(new SpeechGroup(this, text));
	}
	
	//Where the top doesn't attack, simply fade out
	//used particularly for boasts
	public void addText( string text, Color fadeTo, SpeechType type) { 
		texts.Add(new SpeechGroup(this, text, fadeTo, type));
	}
	
	public void addText(string text, NotifyTextDestroyed callback) {
		texts.Add(new SpeechGroup(this, text, callback));
	}
	
	/// <summary>
	/// The only overload that gives words a target, so only its words fly instead of fading.
	/// </summary>
	public void addText(string text, Transform target, NotifyTextDestroyed callback) {
		texts.Add(new SpeechGroup(this, text, target, callback));
	}
	
}

/// <summary>
/// Owns the word objects for one line of text; empty is set once they are all destroyed, and Update
/// does nothing after that.
/// </summary>
public class SpeechGroup {
	public bool empty = false;
	
	class TextInfo {
		public Vector3		initialPos;
		public Transform 	transform;
		public Transform	targetTransform;
		public TextMesh 	text;
		/// <summary>
		/// Seconds this word has been animated; -1 marks a finished word that Update skips.
		/// </summary>
		public float 		lifeTime;
		public bool			readyToDie;
		public NotifyTextDestroyed notifyComplete;
		public SpeechType type;
		public Color targetColor;
		
		public TextInfo(Transform objPosition, TextMesh textMesh) {
			transform = objPosition;
			initialPos = transform.position;
			text = textMesh;
			targetTransform = null;
			lifeTime = 0;
			readyToDie =  false;
			type = SpeechType.Speech;
			targetColor = Color.white;
		}
		
		public TextInfo(Transform objPosition, Transform target, TextMesh textMesh) {
			transform = objPosition;
			initialPos = transform.position;
			targetTransform = target;
			text = textMesh;
			lifeTime = 0;
			readyToDie = false;
			type = SpeechType.Speech;
			targetColor = Color.white;
		}
		
		public TextInfo(Transform objPosition, Transform target, TextMesh textMesh, NotifyTextDestroyed callback) {
			transform = objPosition;
			initialPos = transform.position;
			targetTransform = target;
			text = textMesh;
			lifeTime = 0;
			readyToDie = false;
			notifyComplete = callback;
			type = SpeechType.Speech;
			targetColor = Color.white;
		}
		
		public TextInfo(Transform objPosition, Transform target, TextMesh textMesh, NotifyTextDestroyed callback, Color fadeTo, SpeechType speechType) {
			transform = objPosition;
			initialPos = transform.position;
			targetTransform = target;
			text = textMesh;
			lifeTime = 0;
			readyToDie = false;
			notifyComplete = callback;
			type = speechType;
			targetColor = fadeTo;
		}
	}
	
	/// <summary>
	/// How many words, counted from the first, are being animated; starts at 0 and grows by one per
	/// wordDelay.
	/// </summary>
	private int maxWords;
	/// <summary>
	/// Words not yet finished; each OnHitTarget call lowers it, and reaching zero triggers
	/// DestroyAll.
	/// </summary>
	private int toRemove;
	
	float lineWidth = 1.5f;
	float lineHeight = 0.5f;
	float spaceWidth = 0.15f;
	float wordDelay = 0.05f;
	
	SpeechController controller;
	List<TextInfo> texts;
	NotifyTextDestroyed hitTarget;
	
	public SpeechGroup(SpeechController Controller, string Text) {
		controller = Controller;
		texts = new List<TextInfo>();
		//one text object per word
		string[] w = Text.Split(' ');
		foreach (string s in w ) {
			GameObject holder = new GameObject(Controller.name + " speech", typeof(MeshRenderer));
			TextMesh txt = holder.AddComponent<TextMesh>();
			txt.font = controller.speechFont;
			txt.renderer.material = controller.speechFont.material;
			
			//setup the text
			txt.text = s;
			txt.fontSize = 40;
			// Each word starts at zero size at the mouth and is grown to the controller's
			// characterSize by the pop-up step in Update.
			txt.characterSize = 0f;
			txt.anchor = TextAnchor.LowerCenter;
			holder.transform.position = controller.mouth.position;
			
			// Every word reports to OnHitTarget to be counted off; this overload sets no
			// hitTarget, so nothing is forwarded to a caller.
			TextInfo textInfo = new TextInfo(holder.transform, null, txt, OnHitTarget);
			texts.Add(textInfo);
		}
		
		toRemove = texts.Count;
		
	}
	
	public SpeechGroup(SpeechController Controller, string Text, Color fadeTo, SpeechType speechType) {
		controller = Controller;
		texts = new List<TextInfo>();
		//one text object per word
		string[] w = Text.Split(' ');
		foreach (string s in w ) {
			GameObject holder = new GameObject(Controller.name + " speech", typeof(MeshRenderer));
			TextMesh txt = holder.AddComponent<TextMesh>();
			txt.font = controller.speechFont;
			txt.renderer.material = controller.speechFont.material;
			
			//setup the text
			txt.text = s;
			txt.fontSize = 40;
			txt.characterSize = 0f;
			txt.anchor = TextAnchor.LowerCenter;
			holder.transform.position = controller.mouth.position;
			
			TextInfo textInfo = new TextInfo(holder.transform, null, txt, OnHitTarget, fadeTo, speechType);
			texts.Add(textInfo);
		}
		
		toRemove = texts.Count;
		
	}
	
	public SpeechGroup(SpeechController Controller, string Text, NotifyTextDestroyed callback) {
		controller = Controller;
		texts = new List<TextInfo >();
		// Stored so OnHitTarget can forward each finished word's position to the caller.
		hitTarget = callback;
		
		//one text object per word
		string[] w = Text.Split(' ');
		foreach (string s in w ) {
			GameObject holder = new GameObject(Controller.name + " speech", typeof(MeshRenderer));
			TextMesh txt = holder.AddComponent<TextMesh>();
			txt.font = controller.speechFont;
			txt.renderer.material = controller.speechFont.material;
			
			//setup the text
			txt.text = s;
			txt.fontSize = 40;
			txt.characterSize = 0f;
			txt.anchor = TextAnchor.LowerCenter;
			holder.transform.position = controller.mouth.position;
			
			TextInfo textInfo = new TextInfo(holder.transform, null, txt, OnHitTarget);
			texts.Add(textInfo);
		}
		
		toRemove = texts.Count; 
	}
	
	public SpeechGroup(SpeechController Controller, string Text, Transform target, NotifyTextDestroyed callback) {
		controller = Controller;
		texts = new List<TextInfo >();
		hitTarget = callback;
		
		//one text object per word
		string[] w = Text.Split(' ');
		foreach (string s in w ) {
			GameObject holder = new GameObject(controller.name + " attack speech", typeof(MeshRenderer));
			TextMesh txt = holder.AddComponent<TextMesh>();
			txt.font = controller.speechFont;
			txt.renderer.material = controller.speechFont.material;
			
			//setup the text
			txt.text = s;
			txt.fontSize = 40;
			txt.characterSize = 0f;
			txt.anchor = TextAnchor.LowerCenter;
			holder.transform.position = controller.mouth.position;
			
			TextInfo textInfo = new TextInfo(holder.transform, target, txt, OnHitTarget);
			texts.Add(textInfo);
		}
		
		toRemove = texts.Count; 
	}
	
	public void Update () {
		if(empty) {
			return ;
		}
		
		// Words beyond maxWords are not processed yet, which reveals the line one word at a time.
		for(int i = 0; i < maxWords; i++) {
		
			TextInfo t= texts[i];
			if(t.lifeTime < 0) {
				continue;
			}
			
			updateColor(ref t);
			
			//without a target it simply fades
			if(t.targetTransform == null && t.lifeTime > controller.hangTime) {
				bool res = processTextDeath(ref t, 0.2f);
				if(res) {
					// notifyComplete leads to OnHitTarget, which may destroy every word and set
					// empty, hence the check below before writing back.
					texts[i].notifyComplete(texts[i].transform.position, false);
				}
			}
			//otherwise it attacks the target
			else if (t.targetTransform != null && t.lifeTime > controller.atkHangTime) {
				bool res = processTextAttack(ref t);
				if(res) {
					texts[i].notifyComplete(texts[i].transform.position, false);
				}
			}
			
			//and of course the best of all, the onomatopeia damage-character impacts
			else if (t.type == SpeechType.Damage && t.lifeTime > 0.3f) {
				t.transform.Translate(Random.Range(-0.045f, 0.045f), 0.005f , 0.0001f);
				t.lifeTime += Time.deltaTime;
			}
			
			//otherwise show it as a speech bubble persistant for a good time and 'pop-up' effect
			else {
				// Over the first 0.3 s the word moves from the mouth to its wrapped slot at the
				// bubble and grows to full size.
				t.transform.position = Vector3.Lerp(t.initialPos, controller.speechBubble.position + GetOffset(i), Lerps.Berp(0, 1, t.lifeTime / 0.3f));
				t.text.characterSize = Lerps.Sinerp(0, controller.characterSize, t.lifeTime / 0.3f);
				t.lifeTime += Time.deltaTime;
			}
			
			if(!empty) {
				texts[i ] = t;
			}
			else {
				// After DestroyAll the list is empty, so the loop must stop rather than index into
				// it.
				break;
			}	
		}
		
		
		// Reveals one more word each time about 0.05 s has passed, until every word is active; in
		// a four-word line the last word starts roughly 0.2 s in.
		if(wordDelay <= 0 && maxWords < texts.Count) {
			maxWords++;
			wordDelay = 0.05f;
		}
		else {
			wordDelay -= Time.deltaTime;
		}
		
	}
	
	/// <summary>
	/// Eases x directly but passes y and z through Sinerp and Coserp first, so the axes progress at
	/// different rates and the word travels on a curve. A t above 1 returns the target, and a t at
	/// or below 0 returns the source.
	/// </summary>
	private Vector3 GetNewPosition(TextInfo textInfo, Vector3 sourcePos, Vector3 targetPos, float t) {
		if(t > 1) {
			return targetPos;
		}
		if(t <= 0) {
			Debug.Log(t);
			return sourcePos;
		}
		
		Vector3 newPos = new Vector3(
			Lerps.EaseInOut(sourcePos.x, targetPos.x, t), 
			Lerps.EaseInOut(sourcePos.y, targetPos.y, Lerps.Sinerp(0, 1, t)),
			Lerps.EaseInOut(sourcePos.z, targetPos.z, Lerps.Coserp(0, 1, t) )
		);
		
		return newPos;
	}
	
	private bool processTextAttack(ref TextInfo text) {
		
		// The flight lasts 0.4 s after atkHangTime and starts at the speech bubble: with
		// atkHangTime 1, a lifeTime of 1.2 gives t = 0.5.
		float t = Mathf.Max(0, (text.lifeTime - controller.atkHangTime) / 0.4f);
		
		text.transform.position = GetNewPosition(text,
		                                         controller.speechBubble.position, 
		                                         text.targetTransform.position, 
		                                         Lerps.EaseInOut(0, 1, t) );
	
		text.lifeTime += Time.deltaTime;
		
		text.text.renderer.material.color = new Color(text.text.renderer.material.color.r, 
		                                              text.text.renderer.material.color.g,
		                                              text.text.renderer.material.color.b, 
		                                              Lerps.EaseInOut(1,0, t));
		
		//on target, start animation or do attack
		if(text.transform.position == text.targetTransform.position || t > 1) {
			text.targetTransform = null;
			text.lifeTime = -1;
			return true;
		}	
		
		return false;
		
	}
	
	private bool processTextDeath(ref TextInfo text, float fadeTime) {
		
		if(text.lifeTime < 0) {
			return false;
		}
		
		// Returns true only on the frame the fade completes, leaving the word fully clear and
		// marked -1.
		float t = (text.lifeTime - controller.hangTime) / fadeTime;
		if(t > 1) {
			text.lifeTime = -1;
			text.text.renderer.material.color = Color.clear;
			return true;
		}
		
		text.text.renderer.material.color = new Color(text.text.renderer.material.color.r, 		                                              
		                                              text.text.renderer.material.color.g, 		                                              
		                                              text.text.renderer.material.color.b, 
		                                              Mathf.Lerp(1, 0, t));
		
		text.lifeTime += Time.deltaTime;
		
		return false;
	}
	
	private void updateColor(ref TextInfo text) {
		// Moves each colour channel 1% of the remaining way toward targetColor per frame and
		// leaves alpha alone, so the fade and flight code control transparency.
		text.text.renderer.material.color = new Color(Mathf.Lerp(text.text.renderer.material.color.r, text.targetColor.r, 0.01f),
		                                              Mathf.Lerp(text.text.renderer.material.color.g, text.targetColor.g, 0.01f),
		                                              Mathf.Lerp(text.text.renderer.material.color.b, text.targetColor.b, 0.01f),
		                                              text.text.renderer.material.color.a);
	}
	
	//simply calculates the offset based on i
	private Vector3 GetOffset(int i) {
		int lineCnt = 0;
		float len = 0;
		
		for(int j = 0; j < i; j++) {
			len += (texts[j].transform.renderer.bounds.extents.x * 2) + spaceWidth;
			if(len > lineWidth) {
				len = 0;
				lineCnt++;
			}
		}
		
		return new Vector3(len, -lineCnt * lineHeight, 0);
	}
	
	private void OnHitTarget(Vector3 position, bool lastOne) {
		toRemove--;
		
		//once we are done we set the flag to kill our processes
		if(toRemove == 0) {
			DestroyAll();
		}
		
		if(hitTarget != null) {
			// lastOne is true only on the call that has just run DestroyAll, since the list is
			// emptied there.
			hitTarget(position, texts.Count == 0);
		}
	}
	
	private void DestroyAll() {
		for(int i = texts.Count - 1; i >= 0; i--) {
			// Destroys each word's GameObject and clears the list from the end; setting empty
			// afterwards lets SpeechController drop the group.
			GameObject.Destroy(texts[i].text.gameObject);
			texts.RemoveAt(i);
		}
		
		empty = true;
	}
}
