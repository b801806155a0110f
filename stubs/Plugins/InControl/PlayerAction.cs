// Stand-in for InControl's PlayerAction: an action fed by its key and device bindings, with the game's Title/SubTitle, WasPressedRepeatable, LastControlType/LastKey and two-control binding.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public class PlayerAction : OneAxisInputControl
	{
		readonly List<BindingSource> bindings = new List<BindingSource>();
		bool inputSeen;
		InputControlType lastControlType;
		Key lastKey;

		public PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			Owner = owner;
			Bindings = bindings.AsReadOnly();
			owner.AddPlayerAction(this);
		}

		public string Name { get; private set; }
		public PlayerActionSet Owner { get; private set; }
		public ReadOnlyCollection<BindingSource> Bindings { get; private set; }

		public LocalizedTerm Title { get; internal set; }
		public LocalizedTerm SubTitle { get; internal set; }

		/// <summary>The set's device, or InputManager.ActiveDevice when the set has none.</summary>
		public InputDevice Device
		{
			get { return Owner.Device ?? InputManager.ActiveDevice; }
		}

		/// <summary>Pressed this frame, or held and repeating (FirstRepeatDelay, then every RepeatDelay).</summary>
		public bool WasPressedRepeatable
		{
			get { return WasPressed || WasRepeated; }
		}

		/// <summary>The control of the device binding used last; None when a key was used last. Before any input: the first device binding if the set has a device.</summary>
		public InputControlType LastControlType
		{
			get
			{
				Refresh();
				if (inputSeen)
				{
					return lastControlType;
				}
				if (Owner.Device != null)
				{
					foreach (var binding in bindings)
					{
						var control = ControlOf(binding);
						if (control != InputControlType.None)
						{
							return control;
						}
					}
				}
				return InputControlType.None;
			}
		}

		/// <summary>The key used last, else the first key binding's key, else Key.None.</summary>
		public Key LastKey
		{
			get
			{
				Refresh();
				if (lastKey != Key.None)
				{
					return lastKey;
				}
				foreach (var binding in bindings)
				{
					var keyBinding = binding as KeyBindingSource;
					if (keyBinding != null && keyBinding.keys.Length > 0)
					{
						return keyBinding.keys[0];
					}
				}
				return Key.None;
			}
		}

		public void AddDefaultBinding(params Key[] keys)
		{
			AddDefaultBinding(new KeyBindingSource(keys));
		}

		public void AddDefaultBinding(InputControlType control)
		{
			AddDefaultBinding(new DeviceBindingSource(control));
		}

		/// <summary>The game's extension: control counts only while enable is held.</summary>
		public void AddDefaultBinding(InputControlType enable, InputControlType control)
		{
			AddDefaultBinding(new ComboDeviceBindingSource(enable, control));
		}

		public void AddDefaultBinding(BindingSource binding)
		{
			if (binding == null || bindings.Contains(binding))
			{
				return;
			}
			binding.BoundTo = this;
			bindings.Add(binding);
		}

		/// <summary>The strongest binding value; remembers which binding gave it.</summary>
		protected override float ReadValue()
		{
			var device = Device;
			float value = 0f;
			BindingSource source = null;
			foreach (var binding in bindings)
			{
				float bindingValue = binding.GetValue(device);
				if (Math.Abs(bindingValue) > Math.Abs(value))
				{
					value = bindingValue;
					source = binding;
				}
			}
			if (source != null)
			{
				inputSeen = true;
				lastControlType = ControlOf(source);
				var keyBinding = source as KeyBindingSource;
				if (keyBinding != null && keyBinding.keys.Length > 0)
				{
					lastKey = keyBinding.keys[0];
				}
			}
			return value;
		}

		static InputControlType ControlOf(BindingSource binding)
		{
			var deviceBinding = binding as DeviceBindingSource;
			if (deviceBinding != null)
			{
				return deviceBinding.Control;
			}
			var comboBinding = binding as ComboDeviceBindingSource;
			if (comboBinding != null)
			{
				return comboBinding.Control;
			}
			return InputControlType.None;
		}
	}
}
