/*
 * Sets Unity's time scale to the slider speed at round start, then returns to 0.75 with a 1/60 s
 * physics step at round and match end. If time is paused at round start, it stays paused and the
 * speed is stored in oldTimeScale for resuming.
 */
using UnityEngine;

public class WorldModifierSpeed : GameModifierSlidable
{
	public float speed;

	public override void OnRoundStart(PlayerObj _)
	{
		base.OnRoundStart(null);
		
		Globals.AdjustTimeScale();
		if(Time.timeScale > 0f)
			Time.timeScale = speed;
		else
		{
			Time.timeScale = GameController.instance.oldTimeScale;
			Globals.AdjustTimeScale();
			Time.timeScale = 0f;
			GameController.instance.oldTimeScale = speed;
		}
		// Scaling the 1/60 s step by speed keeps physics steps per real second constant; at speed
		// 2 the step is 1/30 s.
		Time.fixedDeltaTime = 0.016666668f * speed;
	}

	public override void OnRoundEnd(PlayerObj _)
	{
		base.OnRoundEnd(null);

		Globals.AdjustTimeScale();
		Time.timeScale = 0.75f;
		Time.fixedDeltaTime = 0.016666668f;
	}

	public override void OnMatchEnd( PlayerObj _ )
	{
		base.OnMatchEnd(null);

		Globals.AdjustTimeScale();
		Time.timeScale = 0.75f;
		Time.fixedDeltaTime = 0.016666668f;
	}

	public override void ApplyValue(float value) { speed = value; }
	public override float GetValue() { return speed; }
}
