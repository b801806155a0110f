// Stand-in for InControl's binding sources: BindingSource (base), KeyBindingSource, DeviceBindingSource, BindingListenOptions.
using System;
using System.IO;
using UnityEngine;

namespace InControl
{
	public abstract class BindingSource : InputControlSource, IEquatable<BindingSource>
	{
		public abstract float GetValue(InputDevice inputDevice);
		public abstract bool GetState(InputDevice inputDevice);
		public abstract string Name { get; }
		public abstract string DeviceName { get; }
		public abstract bool Equals(BindingSource other);
		public abstract BindingSourceType BindingSourceType { get; }

		public virtual InputDeviceClass DeviceClass { get { return InputDeviceClass.Unknown; } }
		public virtual InputDeviceStyle DeviceStyle { get { return InputDeviceStyle.Unknown; } }

		public PlayerAction BoundTo { get; internal set; }

		/// <summary>
		/// Save and Load do nothing in this stub, so no binding is written or read back; in
		/// InControl, the sources save their key or control so that bindings can be restored.
		/// </summary>
		internal virtual void Save(BinaryWriter writer) { }
		internal virtual void Load(BinaryReader reader, UInt16 dataFormatVersion) { }
		internal virtual bool IsValid { get { return true; } }

		public override bool Equals(object other)
		{
			return Equals(other as BindingSource);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(BindingSource a, BindingSource b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			{
				return false;
			}
			return a.Equals(b);
		}

		public static bool operator !=(BindingSource a, BindingSource b)
		{
			return !(a == b);
		}
	}

	/// <summary>Keys held together (all of them) on UnityEngine.Input.</summary>
	public class KeyBindingSource : BindingSource
	{
		internal readonly Key[] keys;

		public KeyBindingSource(params Key[] keys)
		{
			this.keys = keys ?? new Key[0];
		}

		public override float GetValue(InputDevice inputDevice)
		{
			return GetState(inputDevice) ? 1f : 0f;
		}

		public override bool GetState(InputDevice inputDevice)
		{
			if (keys.Length == 0)
			{
				return false;
			}
			foreach (var key in keys)
			{
				if (!Input.GetKey(KeyMap.ToKeyCode(key)))
				{
					return false;
				}
			}
			return true;
		}

		public override string Name { get { return string.Join(" + ", keys); } }
		public override string DeviceName { get { return "Keyboard"; } }
		public override InputDeviceClass DeviceClass { get { return InputDeviceClass.Keyboard; } }
		public override BindingSourceType BindingSourceType { get { return BindingSourceType.KeyBindingSource; } }

		public override bool Equals(BindingSource other)
		{
			var keyBinding = other as KeyBindingSource;
			if (keyBinding == null || keyBinding.keys.Length != keys.Length)
			{
				return false;
			}
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] != keyBinding.keys[i])
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 17;
			foreach (var key in keys)
			{
				hash = hash * 31 + (int)key;
			}
			return hash;
		}
	}

	/// <summary>One control of the action set's device.</summary>
	public class DeviceBindingSource : BindingSource
	{
		public DeviceBindingSource(InputControlType control)
		{
			Control = control;
		}

		public InputControlType Control { get; private set; }

		public override float GetValue(InputDevice inputDevice)
		{
			return inputDevice == null ? 0f : inputDevice.GetControl(Control).Value;
		}

		public override bool GetState(InputDevice inputDevice)
		{
			return inputDevice != null && inputDevice.GetControl(Control).State;
		}

		/// <summary>
		/// Always the enum's name here, such as Action1; InControl gives the handle of the bound
		/// device's control when it has one.
		/// </summary>
		public override string Name { get { return Control.ToString(); } }
		public override string DeviceName { get { return BoundTo == null || BoundTo.Device == InputDevice.Null ? "Controller" : BoundTo.Device.Name; } }
		public override BindingSourceType BindingSourceType { get { return BindingSourceType.DeviceBindingSource; } }

		public override bool Equals(BindingSource other)
		{
			var deviceBinding = other as DeviceBindingSource;
			return deviceBinding != null && deviceBinding.Control == Control;
		}

		public override int GetHashCode()
		{
			return Control.GetHashCode();
		}
	}

	/// <summary>Named by BindingSourceListener in src; listening for new bindings is not used.</summary>
	public class BindingListenOptions
	{
	}
}
