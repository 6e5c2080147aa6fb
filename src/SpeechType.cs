/*
 * Labels a piece of floating text as spoken words or a damage figure; SpriteController passes
 * Damage for its damage numbers.
 */
using UnityEngine;

public enum SpeechType { Speech, Damage }
