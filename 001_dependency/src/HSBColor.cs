/*
 * Hue, saturation and brightness colour with hue in the range 0–1, converting to and from RGB.
 */
using UnityEngine;

[System.Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a = 1f)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;
		// Black gets saturation 0, and greys keep hue 0.
		var ret = new HSBColor(0f, max > 0f ? delta / max : 0f, max, color.a);
		if (delta > 0f)
		{
			if (max == color.r)
				ret.h = (color.g - color.b) / delta;
			else if (max == color.g)
				ret.h = 2f + (color.b - color.r) / delta;
			else
				ret.h = 4f + (color.r - color.g) / delta;
			// Dividing by 6 maps the hue to 0–1; Repeat wraps negatives, so magenta (1,0,1) gives
			// -1/6, which is stored as 0.833.
			ret.h = Mathf.Repeat(ret.h / 6f, 1f);
		}
		return ret;
	}

	public Color ToColor()
	{
		float v = b;
		if (s <= 0f)
			return new Color(v, v, v, a);
		// Hue 0.5 gives sector 3 and f 0, so p is 0 and q is 1, which at full saturation and
		// brightness gives cyan (0,1,1).
		float sector = Mathf.Repeat(h, 1f) * 6f;
		int i = Mathf.FloorToInt(sector) % 6;
		float f = sector - Mathf.Floor(sector);
		float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
		switch (i)
		{
			case 0: return new Color(v, t, p, a);
			case 1: return new Color(q, v, p, a);
			case 2: return new Color(p, v, t, a);
			case 3: return new Color(p, q, v, a);
			case 4: return new Color(t, p, v, a);
			default: return new Color(v, p, q, a);
		}
	}
}
