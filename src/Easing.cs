/// <summary>
/// Easing curves over time t from 0 to duration d, starting at b and changing by c. At t = 0 each
/// gives b and at t = d each gives b + c.
/// </summary>
public static class Easing {

	public static float Linear (float t, float b, float c, float d) {
		return c * t / d + b;
	}

	/// <summary>
	/// Falls onto the end value and bounces back from it three times, by a quarter, a sixteenth and
	/// a sixty-fourth of the change.
	/// </summary>
	public static float BounceEaseOut (float t, float b, float c, float d) {
		// Past the duration it rests at the end value, as a movement that runs once keeps calling it.
		if (t > d)
			t = d;
		t /= d;
		if (t < 1f / 2.75f) {
			return c * (7.5625f * t * t) + b;
		} else if (t < 2f / 2.75f) {
			t -= 1.5f / 2.75f;
			return c * (7.5625f * t * t + 0.75f) + b;
		} else if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			return c * (7.5625f * t * t + 0.9375f) + b;
		} else {
			t -= 2.625f / 2.75f;
			return c * (7.5625f * t * t + 0.984375f) + b;
		}
	}
}
