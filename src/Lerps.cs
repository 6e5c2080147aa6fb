/*
 * Static easing curves that map a progress value to a float between start and end. Each returns
 * end for progress at or above 1 and start at or below 0. In between, each reshapes the progress
 * before interpolating.
 */
using UnityEngine;

public class Lerps {
	// Smooth Ease-In/Ease-Out interpolation
	public static float EaseInOut(float start, float end, float value){
		// Smoothstep 3v² − 2v³: progress 0.25 gives 0.15625 of the way, and 0.5 gives exactly
		// half.
		if (value >= 1)
			return end;
		else if (value <= 0)
			return start;
		else
			return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}

	// Smooth Sine-In interpolation
	public static float Sinerp(float start, float end, float value)
	{
		// A quarter sine wave starts fast and slows near the end: 0.5 gives about 0.707 of the
		// way.
		if (value >= 1)
			return end;
		else if (value <= 0)
			return start;
		else
			return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}

	// Smooth Sine-Out interpolation
	public static float Coserp(float start, float end, float value)
	{
		// The mirror of Sinerp, slow at first: 0.5 gives about 0.293 of the way.
		if (value >= 1)
			return end;
		else if (value <= 0)
			return start;
		else
			return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
	}

	// Bounce interpolatation
	public static float Berp(float start, float end, float value)
	{
		if (value >= 1)
			return end;
		else if (value <= 0)
			return start;
		else
		{
			value = Mathf.Clamp01(value);
			// This can pass end before settling. At 0.5 the sine term is about 0.721 and the power
			// term about 0.218, giving (0.157 + 0.5) × 1.6 ≈ 1.05.
			value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
			
			return start + (end - start) * value;
		}
	}
}
