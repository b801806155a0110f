using UnityEngine;
using UnityEngine.UI;

public class MatchBallColourUI : IListenToMainGameEvents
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
	/// Does nothing without a ball. If no Image is assigned, the Image on this object is used.
	/// ball.playerNumber must be a valid index into playerColours.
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
			// The current alpha is read before the colour is overwritten, so preserveAlpha can
			// restore it.
			float a = this.rendererToColour.color.a;
			this.rendererToColour.color = Globals.instance.playerColours[this.ball.playerNumber];
			Color color = this.rendererToColour.color;
			if (this.valueModifier != 1f)
			{
				float h;
				float s;
				float v;
				Color.RGBToHSV(color, out h, out s, out v);
				// valueModifier scales HSV brightness. 0.5 halves V and leaves hue and saturation
				// unchanged.
				v *= this.valueModifier;
				color = Color.HSVToRGB(h, s, v);
			}
			// Alpha is set last because assigning the player colour and the HSV round trip both
			// replace it.
			color.a = ((!this.preserveAlpha) ? this.alpha : a);
			this.rendererToColour.color = color;
		}
	}
}
