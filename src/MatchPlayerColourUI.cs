using UnityEngine;
using UnityEngine.UI;

public class MatchPlayerColourUI : IListenToMainGameEvents
{
	public PlayerObj ball;
	public Image rendererToColour;
	public bool preserveAlpha;
	public float alpha = 1f;
	public float valueModifier = 1f;

	public override void OnRoundStart()
	{
		base.OnRoundStart();
		this.ForceUpdate();
	}

	public void Start()
	{
		this.OnRoundStart();
	}

	/// <summary>
	/// Colours the Image in the ball's player colour. It returns early when ball is null and falls
	/// back to the Image on the same object.
	/// </summary>
	public void ForceUpdate()
	{
		if (this.ball == null)
		{
			return;
		}
		if (this.rendererToColour == null)
		{
			this.rendererToColour = base.GetComponent<Image>();
		}
		if (this.rendererToColour != null)
		{
			// The alpha is captured first because the next line overwrites it with the palette
			// colour's alpha.
			float a = this.rendererToColour.color.a;
			this.rendererToColour.color = Globals.instance.playerColours[this.ball.playerNumber];
			Color color = this.rendererToColour.color;
			if (this.valueModifier != 1f)
			{
				float h;
				float s;
				float v;
				Color.RGBToHSV(color, out h, out s, out v);
				// Brightness only, for example 1.2 lightens and 0.8 darkens. V is the part the
				// modifier changes.
				v *= this.valueModifier;
				color = Color.HSVToRGB(h, s, v);
			}
			// Applied after the HSV conversion, which produces its own alpha.
			color.a = ((!this.preserveAlpha) ? this.alpha : a);
			this.rendererToColour.color = color;
		}
	}
}
