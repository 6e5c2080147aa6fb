/*
 * Types text into a TextMesh, one visible character per charDelay seconds, then shows the next
 * button. Rich-text tags are copied whole. formatting holds closing tags for tags still open, and
 * these are appended after the partial text so the markup stays balanced. A click while typing
 * shows the full text at once.
 */
using UnityEngine;

public class TextWriter : MonoBehaviour {

	public float charDelay;
	public string text;

	public AudioClip playOnLoad;
	public UI_NextButton nextButton;

	char[] textChars;
	TextMesh textMesh;
	float t;
	int i;

	int insertIndex;
	string formatting = string.Empty;
	string localText = string.Empty;

	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMesh>();
		// The character array is taken once here; later changes to text do not change what is
		// typed.
		textChars = text.ToCharArray();

		if (playOnLoad != null)
			AudioSource.PlayClipAtPoint(playOnLoad, Camera.main.transform.position);
	}
	
	// Update is called once per frame
	void Update () {

		if (i < textChars.Length)
			WriteNextChar();

		// A click while the text is typing shows it all at once.
		if (Input.GetMouseButtonDown(0) && i < textChars.Length)
		{
			textMesh.text = text;
			i = textChars.Length;
			ShowNextButton();
		}
	}

	void WriteNextChar() {
		if (t > charDelay)
		{
			// Tags are copied whole in the same step as the next visible character, so they add no
			// delay.
			while (i < textChars.Length && textChars[i] == '<') {
				bool end = textChars[i+1] == '/';
				string tag = string.Empty;
				while (true)
				{	
					localText += textChars[i];
					tag += textChars[i];
					i++;
					if (textChars[i-1] == '>')
						break;
				}

				// A closing tag drops itself and every closer before it: formatting "</i></b>" on
				// "</i>" becomes "</b>".
				if (end) {
					if (formatting == tag)
						formatting = string.Empty;
					else
						formatting = formatting.Substring(formatting.IndexOf(tag)+tag.Length);
				} else {
					// Turns an opening tag into its closer: "<b>" gives "</b>", and
					// "<color=#112233>" gives "</color>".
					tag = tag.Insert(1, "/");
					if (tag.Contains("=")) {
						tag = tag.Substring(0, tag.IndexOf("=")) + ">";
					}
					// Prepended so nested tags close in reverse order: after "<b><i>" formatting
					// is "</i></b>".
					formatting = tag + formatting;
				}
			}

			if (i < textChars.Length)
				localText += textChars[i];
			// For "<b>Hi</b>", the first step shows "<b>H</b>".
			textMesh.text = localText + formatting;
			i++;
			insertIndex++;
			t = 0;
		}
		t += Time.deltaTime;
		// Once the end is reached, the button is shown; Update calls this method only while
		// characters remain.
		if (i >= textChars.Length)
			ShowNextButton();
	}

	void ShowNextButton() {
		nextButton.Show();
	}
}
