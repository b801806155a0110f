/*
 * Binds an input to a pair of device controls in which one gates the other: the second control
 * counts only while the first is pressed. Reads go through the InputDevice passed in, while Name,
 * DeviceName, DeviceClass, DeviceStyle and IsValid go through the device of BoundTo. The two
 * control types alone identify a source, so equality, hashing and the binary Save/Load format all
 * use just that pair.
 */
namespace InControl
{
	using System;
	using System.IO;
	using UnityEngine;


	public class ComboDeviceBindingSource : BindingSource
	{
		/// <summary>
		/// Both types start as None and are overwritten by Load.
		/// </summary>
		internal ComboDeviceBindingSource()
		{
			Enable = InputControlType.None;
			Control = InputControlType.None;
		}


		public ComboDeviceBindingSource( InputControlType enable, InputControlType control )
		{
			Enable = enable;
			Control = control;
		}


		public InputControlType Enable { get; protected set; }


		public InputControlType Control { get; protected set; }


		/// <summary>
		/// Returns Control's value only while Enable's state is true and 0 otherwise, so Control at
		/// 0.7 with Enable released gives 0.
		/// </summary>
		public override float GetValue( InputDevice inputDevice )
		{
			if (inputDevice == null)
			{
				return 0.0f;
			}

			var enableControl = inputDevice.GetControl( Enable );
			if (!enableControl.State)
			{
				return 0.0f;
			}

			var control = inputDevice.GetControl( Control );
			return control.Value;
		}


		/// <summary>
		/// Unlike GetValue, both states are read here and both must be true.
		/// </summary>
		public override bool GetState( InputDevice inputDevice )
		{
			if (inputDevice == null)
			{
				return false;
			}

			var enableControl = inputDevice.GetControl( Enable );
			var control = inputDevice.GetControl( Control );

			return enableControl.State && control.State;
		}


		/// <summary>
		/// If the bound device lacks Control, this falls back to the enum name; otherwise it joins
		/// both control handles with "&amp;".
		/// </summary>
		public override string Name
		{
			get
			{
				if (BoundTo == null)
				{
					return string.Empty;
				}

				var inputDevice = BoundTo.Device;
				var control = inputDevice.GetControl( Control );
				if (control == InputControl.Null)
				{
					return Control.ToString();
				}
				else
				{
					return inputDevice.GetControl( Enable ).Handle + "&" + inputDevice.GetControl( Control ).Handle;
				}
			}
		}


		public override string DeviceName
		{
			get
			{
				if (BoundTo == null)
				{
					return string.Empty;
				}

				var inputDevice = BoundTo.Device;
				if (inputDevice == InputDevice.Null)
				{
					return "Controller";
				}
				else
				{
					return inputDevice.Name;
				}
			}
		}


		public override InputDeviceClass DeviceClass
		{
			get { return BoundTo != null ? BoundTo.Device.DeviceClass : InputDeviceClass.Unknown; }
		}


		public override InputDeviceStyle DeviceStyle
		{
			get { return BoundTo != null ? BoundTo.Device.DeviceStyle : InputDeviceStyle.Unknown; }
		}


		/// <summary>
		/// Only the two control types are compared, not the bound device.
		/// </summary>
		public override bool Equals( BindingSource other )
		{
			if (other == null)
			{
				return false;
			}

			var combo = other as ComboDeviceBindingSource;
			if (combo != null)
			{
				return Enable == combo.Enable && Control == combo.Control;
			}

			return false;
		}


		public override bool Equals( object other )
		{
			if (other == null)
			{
				return false;
			}

			var combo = other as ComboDeviceBindingSource;
			if (combo != null)
			{
				return Enable == combo.Enable && Control == combo.Control;
			}

			return false;
		}


		/// <summary>
		/// XOR gives swapped pairs the same hash, which is allowed because Equals still tells them
		/// apart.
		/// </summary>
		public override int GetHashCode()
		{
			return Enable.GetHashCode() ^ Control.GetHashCode();
		}


		public override BindingSourceType BindingSourceType
		{
			get { return BindingSourceType.DeviceBindingSource; }
		}


		/// <summary>
		/// Writes Enable then Control as Int32, and Load reads them back in that same order.
		/// </summary>
		internal override void Save( BinaryWriter writer )
		{
			writer.Write( (Int32)Enable );
			writer.Write( (Int32)Control );
		}


		internal override void Load( BinaryReader reader, UInt16 dataFormatVersion )
		{
			Enable = (InputControlType)reader.ReadInt32();
			Control = (InputControlType)reader.ReadInt32();
		}


		/// <summary>
		/// A source is valid if the bound device has both controls, or if both are standard targets
		/// even when the device lacks them.
		/// </summary>
		internal override bool IsValid
		{
			get
			{
				if (BoundTo == null)
				{
					Debug.LogError( "Cannot query property 'IsValid' for unbound BindingSource." );
					return false;
				}

				return (BoundTo.Device.HasControl( Control ) && BoundTo.Device.HasControl( Enable ))
					|| (Utility.TargetIsStandard( Control ) && Utility.TargetIsStandard( Enable ));
			}
		}
	}
}
