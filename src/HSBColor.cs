using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each from 0 to 1, convertible to and from
/// Unity's RGB Color.
/// </summary>
[System.Serializable]
public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b) : this(h, s, b, 1f) {
	}

	public HSBColor(Color col) {
		float max = Mathf.Max(col.r, Mathf.Max(col.g, col.b));
		float min = Mathf.Min(col.r, Mathf.Min(col.g, col.b));
		float delta = max - min;
		h = 0f;
		if (delta > 0f) {
			if (max == col.r) {
				h = (col.g - col.b) / delta;
			} else if (max == col.g) {
				h = 2f + (col.b - col.r) / delta;
			} else {
				h = 4f + (col.r - col.g) / delta;
			}
			h /= 6f;
			if (h < 0f) h += 1f;
		}
		s = max > 0f ? delta / max : 0f;
		b = max;
		a = col.a;
	}

	public Color ToColor() {
		if (s <= 0f) {
			return new Color(b, b, b, a);
		}
		// The hue wheel is cut into six sectors; f is the position inside the sector.
		float sector = (h - Mathf.Floor(h)) * 6f;
		float f = sector - Mathf.Floor(sector);
		float p = b * (1f - s);
		float q = b * (1f - s * f);
		float t = b * (1f - s * (1f - f));
		switch ((int)Mathf.Floor(sector)) {
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}
