/*
 * Runs the example as a console game. Main registers BattleScene.Build as level 0, loads it, and
 * turns each input line into one click on an enemy, card or button. After each click, Settle runs
 * frames until the player can act or the battle ends, and Listen gathers new speech into said
 * after every frame. Show then prints and clears said, followed by the fighters, the hand, the
 * popup and the defeat text. The loop stops when input ends or another level is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// The example: does the host's part for the battle scene and lets a user play it from standard input, one
/// command a line (enemy N, card N, play, back, next), printing what a screen would show.
/// </summary>
public static class Program {

	static BattleScene scene;
	/// <summary>
	/// Compares by reference, because Object's Equals treats destroyed objects as null. Add returns
	/// false for a text that was already logged, and that text is skipped.
	/// </summary>
	static HashSet<object> heard = new HashSet<object>(ReferenceEqualityComparer.Instance);
	static List<string> said = new List<string>();

	public static void Main() {
		Host.AddLevel(0, () => scene = BattleScene.Build());
		Host.LevelLoaded += n => said.Add("Level " + n + " loaded" + (n == 0 ? ", a new battle." : ": no such level here, the example ends."));
		Application.LoadLevel(0);
		Settle();
		string line;
		// Only level 0 has a builder, so loading any other level ends this loop.
		while (Application.loadedLevel == 0 && (line = System.Console.ReadLine()) != null) {
			System.Console.WriteLine("> " + line);
			// Splits on single spaces only: a double space makes an empty word, so enemy  1 is
			// refused.
			string[] words = line.Trim().Split(' ');
			int n;
			Component target = null;
			if (words.Length == 2 && words[0] == "enemy" && int.TryParse(words[1], out n) && n >= 0 && n < scene.enemies.Length)
				target = scene.enemies[n];
			else if (words.Length == 2 && words[0] == "card" && int.TryParse(words[1], out n) && n >= 0 && n < scene.hand.Length)
				target = scene.hand[n];
			else if (line.Trim() == "play")
				target = scene.playButton;
			else if (line.Trim() == "back")
				target = scene.deselectButton;
			else if (line.Trim() == "next" && scene.defeatShown)
				target = scene.nextButton;
			if (target == null) {
				System.Console.WriteLine("Can't do that here: say enemy N, card N, play, back, or next once the Next button shows.");
				continue;
			}
			scene.Click(target);
			Listen();
			Settle();
		}
	}

	// Runs the frames of a reloaded level too.
	static void Settle() {
		// If a frame reloaded level 0, the builder replaced scene, and the new battle is settled
		// as well. When no builder ran, scene stays the same and the loop stops after one pass.
		for (BattleScene played = null; played != scene; ) {
			played = scene;
			played.Settle(Listen);
		}
		Show();
	}

	// Collects the words that appeared this frame: one line a speaker, a damage number a line of its own.
	static void Listen() {
		string speaker = null;
		foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>().Where(t => t.name.EndsWith("speech") && heard.Add(t))) {
			// For example, Brigand(Clone) attack speech becomes Brigand.
			string who = t.name.Replace("(Clone)", "").Replace(" attack speech", "").Replace(" speech", "");
			Match number = Regex.Match(t.text, "<color=#(\\w+)>(\\d+)</color>");
			if (number.Success)
				said.Add(who + ": " + number.Groups[2].Value + (number.Groups[1].Value == "AA2222" ? " health" : number.Groups[1].Value == "3588FF" ? " morale" : " morale gained"));
			else if (who == speaker)
				said[said.Count - 1] += " " + t.text;
			else
				said.Add(who + ": " + t.text);
			// A number line clears speaker, so the next text starts a fresh line even from the
			// same fighter. Plain text from the same speaker is joined onto the last line.
			speaker = number.Success ? null : who;
		}
	}

	static void Show() {
		foreach (string s in said)
			System.Console.WriteLine(s);
		said.Clear();
		// After a load into an empty level, the manager is destroyed and compares equal to null,
		// so only the log is printed.
		if (scene.manager == null)
			return;
		System.Console.WriteLine(Fighter("Cyrano", scene.cyrano));
		SpriteController[] enemies = scene.enemies;
		for (int i = 0; i < enemies.Length; i++)
			System.Console.WriteLine(Fighter("enemy " + i + " " + enemies[i].name.Replace("(Clone)", ""), enemies[i]));
		CardBase[] hand = scene.hand;
		for (int i = 0; i < hand.Length; i++)
			System.Console.WriteLine("card " + i + " " + hand[i].name.Replace("(Clone)", "") + (hand[i].selected ? ", in play" : "") + (hand[i].selectable ? "" : ", not selectable"));
		if (scene.popup.transform.position == scene.popup.showPosition.position)
			System.Console.WriteLine("Popup: " + scene.popup.textMesh.text);
		if (scene.defeatText.enabled)
			System.Console.WriteLine("Text: " + scene.defeatText.GetComponent<TextMesh>().text + (scene.defeatShown ? "  [Next]" : ""));
	}

	static string Fighter(string name, SpriteController s) {
		return string.Format("{0}: health {1}%, morale {2}%{3}{4}", name, Mathf.RoundToInt(s.healthPercent * 100), Mathf.RoundToInt(s.moralePercent * 100),
			s.alive ? "" : ", dead", s.selected ? ", targeted" : "");
	}
}
