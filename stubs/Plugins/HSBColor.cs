// Stands in for HSBColor, a third-party colour helper (hue, saturation, brightness): a small
// replacement written from its caller, DayTimeColorManager.NiceColorLerp.
using UnityEngine;

public struct HSBColor {

	public float h, s, b, a;	// all 0..1

	public HSBColor (float h, float s, float b, float a) {
		this.h = h; this.s = s; this.b = b; this.a = a;
	}

	public HSBColor (Color c) {
		this = FromColor(c);
	}

	static HSBColor FromColor (Color c) {
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float d = max - Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		float hue = 0f;
		if (d > 0f) {
			if (max == c.r) hue = (c.g - c.b) / d;
			else if (max == c.g) hue = 2f + (c.b - c.r) / d;
			else hue = 4f + (c.r - c.g) / d;
			hue /= 6f;
			if (hue < 0f) hue += 1f;
		}
		return new HSBColor(hue, max > 0f ? d / max : 0f, max, c.a);
	}

	public Color ToColor () {
		float h6 = (h - Mathf.Floor(h)) * 6f;
		int i = (int)h6;
		float f = h6 - i;
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch (i) {
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}

	// Hue goes the short way round; a side without colour (grey, black) takes the other's hue.
	public static HSBColor Lerp (HSBColor a, HSBColor b, float t) {
		t = Mathf.Clamp01(t);
		float ha = a.h, hb = b.h;
		if (a.s == 0f || a.b == 0f) ha = hb;
		else if (b.s == 0f || b.b == 0f) hb = ha;
		float d = hb - ha;
		if (d > 0.5f) d -= 1f;
		else if (d < -0.5f) d += 1f;
		float hue = ha + d * t;
		hue -= Mathf.Floor(hue);
		return new HSBColor(hue, a.s + (b.s - a.s) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}
