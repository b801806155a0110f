/*
 * Base for per-player input sets. The constructor takes a virtual device and adopts its physical
 * device. It then has the subclass create its actions, and lets it attach bindings according to
 * keyboard use and the device side. Subclasses supply only the five creation hooks, and the base
 * decides which of them run. A static helper reads the digit keys to pick a player slot.
 */
using System;
using UnityEngine;
using InControl;

public abstract class ActionSet : PlayerActionSet  {

	private VirtualDevice _virtualDevice;
		
	public ActionSet(VirtualDevice device)
	{
		_virtualDevice = device;
		Device = _virtualDevice.physicalDevice;
		// Actions must exist before any binding hook runs, since every hook adds bindings to them.
		// The hooks run inside the base constructor, so they cannot rely on anything the subclass
		// constructor body sets.
		CreatePlayerActions();
		
		// Keyboard bindings are added on top of the side bindings below, not instead of them.
		if (Device == null || device.useKeyboard)
		{
			CreateKeyboardBindings();
		}
		switch(device.side)
		{
			case DevicePortion.Left: CreateLeftBindings();
				break;
			case DevicePortion.Right: CreateRightBindings();
				break;
			// Whole and any unlisted side value both fall through to the full-pad bindings.
			case DevicePortion.Whole:
			default: CreateFullBindings();
				break;
		}
	}
	
	public VirtualDevice VirtualDevice { get { return _virtualDevice; } }
	public VirtualDevice NeighbourDevice { get { return _virtualDevice.neighbour; } }
	public bool UseKeyboard { get { return _virtualDevice.useKeyboard; } }
	
	protected abstract void CreatePlayerActions();
	protected abstract void CreateKeyboardBindings();
	protected abstract void CreateLeftBindings();
	protected abstract void CreateRightBindings();
	protected abstract void CreateFullBindings();

	[Obsolete("This method scans for correct key. Just use PlayerAction.LastControlType instead.")]
	public InputControlType GetInputControlType(PlayerAction action)
	{
		// Returns the control of the first binding that is a device binding, checking the combo
		// type first for each one. Keyboard bindings are passed over, and None comes back if no
		// device binding exists.
		for(int i = 0; i < action.Bindings.Count; i++)
		{
			ComboDeviceBindingSource comboBind = action.Bindings[i] as ComboDeviceBindingSource;
			if(comboBind != null)
			{
				Debug.Log("Combo returned. Might need to pass normal value.");
				return comboBind.Control;
			}

			DeviceBindingSource bindingSource = action.Bindings[i] as DeviceBindingSource;
			if(bindingSource != null)
			{
				return bindingSource.Control;
			}
			 
		}
		return InputControlType.None;
	}
	public static int GetKeyboardPerPlayer()
	{

		// Digits are tested 1 to 9 then 0, mapping to slots 0 to 9, and the first held key wins:
		// holding 3 and 7 returns 2. Returns -1 when no digit is held.
		if(Input.GetKey(KeyCode.Alpha1))
		{
			return 0;
		}
		if(Input.GetKey(KeyCode.Alpha2))
		{
			return 1;
		}
		if(Input.GetKey(KeyCode.Alpha3))
		{
			return 2;
		}
		if(Input.GetKey(KeyCode.Alpha4))
		{
			return 3;
		}
		if(Input.GetKey(KeyCode.Alpha5))
		{
			return 4;
		}
		if(Input.GetKey(KeyCode.Alpha6))
		{
			return 5;
		}
		if(Input.GetKey(KeyCode.Alpha7))
		{
			return 6;
		}
		if(Input.GetKey(KeyCode.Alpha8))
		{
			return 7;
		}
		if(Input.GetKey(KeyCode.Alpha9))
		{
			return 8;
		}
		if(Input.GetKey(KeyCode.Alpha0))
		{
			return 9;
		}
		return -1;
	}
}
