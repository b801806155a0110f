// Stand-in for InControl's TwoAxisInputControl: an X/Y pair read as a Vector2.
using UnityEngine;

namespace InControl
{
	public abstract class TwoAxisInputControl
	{
		public float X { get { return Value.x; } }
		public float Y { get { return Value.y; } }
		public Vector2 Value { get { return ReadValue(); } }

		protected abstract Vector2 ReadValue();

		public static implicit operator Vector2(TwoAxisInputControl control)
		{
			return control.Value;
		}
	}
}
