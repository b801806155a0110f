// Stand-in for InControl's InputManager: the attached devices (added by the host) and a once-per-frame update, run on the first read in each frame.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();
		static KeyCode[] allKeys;
		static int lastFrame = -1;
		static InputDevice activeDevice;

		public static readonly ReadOnlyCollection<InputDevice> Devices = devices.AsReadOnly();

		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;

		/// <summary>The device that last had a control pressed, else the first attached one, else InputDevice.Null.</summary>
		public static InputDevice ActiveDevice
		{
			get
			{
				UpdateIfNewFrame();
				if (activeDevice != null)
				{
					return activeDevice;
				}
				return devices.Count > 0 ? devices[0] : InputDevice.Null;
			}
		}

		/// <summary>Any keyboard key (any KeyCode) held.</summary>
		public static bool AnyKeyIsPressed
		{
			get
			{
				if (allKeys == null)
				{
					allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
				}
				foreach (var key in allKeys)
				{
					if (key != KeyCode.None && Input.GetKey(key))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>For the host: plugs a device in and raises OnDeviceAttached.</summary>
		public static void AttachDevice(InputDevice device)
		{
			if (device == null || devices.Contains(device))
			{
				return;
			}
			devices.Add(device);
			device.IsAttached = true;
			if (OnDeviceAttached != null)
			{
				OnDeviceAttached(device);
			}
		}

		/// <summary>For the host: unplugs a device and raises OnDeviceDetached.</summary>
		public static void DetachDevice(InputDevice device)
		{
			if (!devices.Remove(device))
			{
				return;
			}
			device.IsAttached = false;
			if (activeDevice == device)
			{
				activeDevice = null;
			}
			if (OnDeviceDetached != null)
			{
				OnDeviceDetached(device);
			}
		}

		/// <summary>Counts the updates; controls compare it to know if they are fresh.</summary>
		internal static ulong CurrentTick { get; private set; }

		internal static void AddActionSet(PlayerActionSet set)
		{
			actionSets.Add(set);
		}

		internal static void RemoveActionSet(PlayerActionSet set)
		{
			actionSets.Remove(set);
		}

		/// <summary>Once per Time.frameCount: devices first, then every live action set.</summary>
		internal static void UpdateIfNewFrame()
		{
			if (Time.frameCount == lastFrame)
			{
				return;
			}
			lastFrame = Time.frameCount;
			CurrentTick++;
			foreach (var device in devices.ToArray())
			{
				if (device.Refresh())
				{
					activeDevice = device;
				}
			}
			foreach (var set in actionSets.ToArray())
			{
				set.Refresh();
			}
		}
	}
}
