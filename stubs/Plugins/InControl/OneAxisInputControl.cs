// Stand-in for InControl's OneAxisInputControl: a value with pressed/released edges and repeat timing, refreshed once per frame.
using UnityEngine;

namespace InControl
{
	public abstract class OneAxisInputControl
	{
		ulong tick;
		float value;
		bool state;
		bool lastState;
		bool repeated;
		float nextRepeatTime;

		public float FirstRepeatDelay { get; set; } = 0.8f;
		public float RepeatDelay { get; set; } = 0.1f;

		public float Value { get { Refresh(); return value; } }
		public bool State { get { Refresh(); return state; } }
		public bool IsPressed { get { return State; } }
		public bool WasPressed { get { Refresh(); return state && !lastState; } }
		public bool WasReleased { get { Refresh(); return !state && lastState; } }

		/// <summary>Held since an earlier frame and FirstRepeatDelay, then every RepeatDelay, has passed (unscaled time).</summary>
		internal bool WasRepeated { get { Refresh(); return repeated; } }

		protected abstract float ReadValue();

		/// <summary>Reads the new value once per InputManager tick; the previous state gives the edges.</summary>
		internal void Refresh()
		{
			InputManager.UpdateIfNewFrame();
			if (tick == InputManager.CurrentTick)
			{
				return;
			}
			tick = InputManager.CurrentTick;
			lastState = state;
			value = ReadValue();
			state = value != 0f;
			repeated = false;
			float now = Time.unscaledTime;
			if (state && !lastState)
			{
				nextRepeatTime = now + FirstRepeatDelay;
			}
			else if (state && now >= nextRepeatTime)
			{
				repeated = true;
				nextRepeatTime = now + RepeatDelay;
			}
		}

		public static implicit operator bool(OneAxisInputControl control)
		{
			return control != null && control.State;
		}
	}
}
