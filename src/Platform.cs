using InControl;
using Newtonsoft.Json;
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Type = PlatformType;

/// <summary>
/// Process-wide owner of input, users and save hooks. Only one instance is meant to exist:
/// CreateInstance returns the existing one instead of building a second.
/// </summary>
public abstract class Platform : MonoBehaviour
{
	/// <summary>
	/// Maximum number of virtual devices that offer Split and Join support
	/// </summary>
	public const int MAX_VIRTUAL_DEVICES = 4;

	/// <summary>
	/// Maximum number of users
	/// </summary>
	public const int MAX_USERS = 8;
	
	#region Instance Handling
	private static Platform _instance = null;
	/// <summary>
	/// Object encapsulating the current platform
	/// </summary>
	public static Platform instance
	{
		get
		{
			// Touching this property creates the manager on first use, so reading it from a scene
			// that has not set it up still yields a live instance.
			return (_instance != null) ? _instance : CreateInstance();
		}
	}

	/// <summary>
	/// Whether or not this platform is fully initialized
	/// </summary>
	public virtual bool IsReady
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Default player (User 0)
	/// </summary>
	public static User MasterPlayer
	{
		get
		{
			// Reads _instance directly, so this throws if nothing has touched Platform.instance or
			// CreateInstance yet.
			return _instance.LaunchedUser;
		}
	}

	/// <summary>
	/// Primary input device. Shortcut for MasterPlayer.Device
	/// </summary>
	public static VirtualDevice MasterDevice
	{
		get
		{
			// No null checks, unlike MenuActionSet below; a null LaunchedUser or instance throws
			// here.
			return _instance.LaunchedUser.device;
		}
	}

	/// <summary>
	/// Menu action set of the launched user's device
	/// </summary>
	public static MenuActionSet MenuActionSet
	{
		get
		{
			// Each missing link is logged separately and yields null, so callers must handle a
			// null action set.
			if (_instance.LaunchedUser == null)
			{
				Debug.LogError("LaunchedUser is null!");
				return null;
			}
			if (_instance.LaunchedUser.device == null)
			{
				Debug.LogError("LaunchedUser.Device is null!");
				return null;
			}
			if (_instance.LaunchedUser.device.bindingsMenu == null)
			{
				Debug.LogError("LaunchedUser.Device.BindingsMenu is null!");
				return null;
			}
			return _instance.LaunchedUser.device.bindingsMenu;
		}
	}

	/// <summary>
	/// Whether the Platform Manager has been created yet
	/// </summary>
	public static bool exists
	{
		get
		{
			return _instance != null;
		}
	}
	#endregion
	/// <summary>
	/// Creates the unique PlatformManager object based upon the current device
	/// </summary>
	public static Platform CreateInstance()
	{
		// Prevent multiple instances from being created
		if (Platform.exists)
		{
			Debug.LogError("Attempted to create a new instance of the platform when one already exists.");
			return _instance;
		}


		// Create the platform manager
		GameObject mgr = new GameObject("Platform Manager");
		// Keeps device and user state alive across scene loads; destroying it runs OnDestroy and
		// drops all users.
		DontDestroyOnLoad(mgr);

		// Attach the platform to this manager object
		_instance = mgr.AddComponent<PlatformWindows>();
		Debug.Log("Initializing Platform " + _instance.Type);


		// Initialize Platform
		_instance.PreInitialize();
		// PreInitialize must run first so virtual devices for already-connected pads exist before
		// the platform-specific setup runs.
		_instance.Initialize();

		return _instance;
	}

	/// <summary>
	/// Called when a user controller is connected to the device
	/// </summary>
	public event UserEvent OnUserConnected;

	/// <summary>
	/// Called when a user controller is disconnected from the device
	/// </summary>
	public event UserEvent OnUserDisconnected;

	/// <summary>
	/// Called when the user controller is updated
	/// </summary>
	public event UserEvent OnUserUpdated;

	/// <summary>
	/// Called when a physical device is connected to the device
	/// </summary>
	public event DeviceEvent OnDeviceConnected;

	/// <summary>
	/// Called when a physical device is disconnected from the device
	/// </summary>
	public event DeviceEvent OnDeviceDisconnected;

	/// <summary>
	/// Called when a device is updated
	/// </summary>
	public event DeviceEvent OnDeviceUpdated;

	/// <summary>
	/// Called when a device is bound (e.g recreating action bindings)
	/// </summary>
	public event DeviceEvent OnDeviceBound;

	#region Properties
	/// <summary>
	/// OS language setting, wrapped to our supported languages
	/// </summary>
	public virtual Language SystemLanguage
	{
		get
		{
			switch (Application.systemLanguage)
			{
				case UnityEngine.SystemLanguage.French:
					return Language.French;

				case UnityEngine.SystemLanguage.German:
					return Language.German;

				case UnityEngine.SystemLanguage.Spanish:
					return Language.Spanish;

				case UnityEngine.SystemLanguage.Italian:
					return Language.Italian;

				case UnityEngine.SystemLanguage.Portuguese:
					return Language.PortugueseBrazillian;

				case UnityEngine.SystemLanguage.Japanese:
					return Language.Japanese;

				default:
				// Any language without its own case falls through to English.
				case UnityEngine.SystemLanguage.English:
					return Language.English;
			}
		}
	}

	/// <summary>
	/// Gets the user used when no user exists
	/// </summary>
	public virtual User DefaultUser
	{
		get
		{
			return User.Default;
		}
	}

	/// <summary>
	/// Number of users on from all input devices
	/// </summary>
	public int userCount
	{
		get
		{
			return userlist.Count;
		}
	}

	/// <summary>
	/// Number of virtual devices that are currently active
	/// </summary>
	public int deviceCount
	{
		get
		{
			return virtualDevices.Count;
		}
	}

	/// <summary>
	/// Whether keyboard control is allowed or the launched user's device is attached to a physical device
	/// </summary>
	public virtual bool HasValidControl
	{
		get
		{
			// Keyboard permission alone is enough; otherwise the launched user needs a device that
			// is attached to hardware.
			return AllowKeyboard || (LaunchedUser != null && LaunchedUser.device != null && LaunchedUser.device.isAttached);
		}
	}
	#endregion

	#region Initialization
	/// <summary>
	/// Initializes all data common to all platform implementations
	/// </summary>
	public virtual void PreInitialize()
	{
		// Trigger initial device connection events (Just in case we missed during scene load)
		InputManager.OnDeviceAttached += AttachInputDevice;
		// Subscribing before the scan below means a pad that connects during the scan is still
		// reported; the IsAttachedToPlatform flag stops it from being added twice.
		InputManager.OnDeviceDetached += DetatchInputDevice;


		// Generate virtual devices from the current active devices
		foreach (var physicalDevice in InputManager.Devices)
		{
			// Generate a virual device that encapsulates the actual device
			AttachInputDevice(physicalDevice);
		}
	}

	/// <summary>
	/// Deinitializes all data commond to all platform implementations
	/// </summary>
	public virtual void PreDeinitinalize()
	{
		InputManager.OnDeviceAttached -= AttachInputDevice;
		InputManager.OnDeviceDetached -= DetatchInputDevice;

		// Users are cleared only after unsubscribing, so no attach event can add a user to a list
		// that is being emptied.
		EmptyUsers();
	}

	/// <summary>
	/// Initializes the mode for this Platform
	/// </summary>
	public abstract void Initialize();

	/// <summary>
	/// Shuts down the Platform
	/// </summary>
	public abstract void Deinitialize();


	/// <summary>
	/// Common update loop
	/// </summary>
	protected virtual void Update()
	{
		// Split and join are only polled in the menu state; SplitDevice and JoinDevice refuse any
		// other state as well.
		if (GameController.instance != null && GameController.instance.state == GameController.State.Menu)
		{
			// deviceCount is read on each pass because a split inserts into the list while the
			// loop runs; the new Right half lands at i+1 and is visited next.
			for (int i = 0; i < deviceCount; ++i)
			{
				var device = GetVirtualDevice(i);
				if (device == null) continue;

				// Split/Join Device
				if (device.side == DevicePortion.Left && device.bindingsMenu.ControllerSplit.WasReleased) JoinDevice(device);
				else if (device.side == DevicePortion.Whole && deviceCount < MAX_VIRTUAL_DEVICES && device.bindingsMenu.ControllerSplit.WasReleased) SplitDevice(device);
			}
		}
	}
	#endregion

	#region Device Handling
	/// <summary>
	/// Connects the physical device. This generates a virtual device and places it in the player list.
	/// </summary>
	/// <param name="device"></param>
	protected void AttachInputDevice(InputDevice device)
	{
		Debug.Log("Physical Device Attached: " + device.Name);
		// The flag on the InControl device is the guard against double attachment, covering both
		// the startup scan and the attach event.
		if (device.IsAttachedToPlatform)
		{
			Debug.LogWarning("Attempted to connect a device that has already been flagged as attached");
			return;
		}

		// First, attach the actual device if not already attached
		device.IsAttachedToPlatform = true;

		// Create a virtual device that we assign to users
		VirtualDevice vdev = new VirtualDevice(device, DevicePortion.Whole);
		BindController(vdev);


		virtualDevices.Add(vdev);

		// Adding a whole pad can reach the limit, for example 3 entries plus 1 makes 4. The last
		// split pair found from the end is then joined, freeing one slot.
		if (deviceCount >= MAX_VIRTUAL_DEVICES)
		{
			Debug.LogWarning("Exceeded max virtual controllers. Attempting to remove split controllers");
			for (int i = virtualDevices.Count - 1; i >= 0; i--)
			{
				if (virtualDevices[i].side != DevicePortion.Whole)
				{
					Debug.Log("Joining Controller to keep us within the controller limits");
					// Joins by physical device, so both halves merge even when index i holds the
					// Right half.
					JoinDevice(virtualDevices[i].physicalDevice);
					break;
				}
			}
		}
		

		// Add player
		OnControllerAttached(vdev);

		// Signal Device Attachment
		InvokeDeviceConnected(vdev);
	}

	/// <summary>
	/// Detatches the physical device object and removes its virtual devices
	/// </summary>
	protected void DetatchInputDevice(InputDevice device)
	{
		Debug.Log("Physical Device Detatched: " + device.Name);
		if (!device.IsAttachedToPlatform)
		{
			Debug.LogWarning("Attempted to connect a device that has already been flagged as detatched");
			return;
		}

		// First, detatch the actual device
		device.IsAttachedToPlatform = false;

		// Remove all virtual devices connected to this physical device
		var vDevs = GetVirtualDevices(device);
		// A split pad yields two virtual devices; both are unbound, removed and announced, one
		// after another.
		foreach (var vdev in vDevs)
		{
			// Cleanup old
			vdev.DestroyBindings();

			// The device is removed from the list before OnControllerDetatched runs, so that
			// handler no longer sees it among the virtual devices.
			virtualDevices.Remove(vdev);
			OnControllerDetatched(vdev);
			InvokeDeviceDisconnected(vdev);
		}
	}
	#endregion

	#region User Interface
	/// <summary>
	/// Adds a controller to the users list. This takes care of all logic to this.
	/// </summary>
	/// <param name="controller"></param>
	protected virtual void OnControllerAttached(VirtualDevice controller)
	{
	}
	protected virtual void OnControllerUpdated(VirtualDevice device)
	{

	}
	/// <summary>
	/// Removes a controller from the users list. This takes care of all logic to this.
	/// </summary>
	/// <param name="controller"></param>
	protected virtual void OnControllerDetatched(VirtualDevice controller)
	{
		User user = GetUser(controller);
		if (user != null)
		{
			RemoveUser(user);
		}


		// Ensure launch device exists
		if (LaunchedUser.device == null)
		{
			LaunchedUser.device = new VirtualDevice(null, DevicePortion.Whole);
			BindController(LaunchedUser.device);
		}
	}
	/// <summary>
	/// Splits the device into two
	/// </summary>
	/// <param name="device"></param>
	public virtual void SplitDevice(VirtualDevice device)
	{
		// Unlike JoinDevice, this does not null-check GameController.instance.
		if (GameController.instance.state != GameController.State.Menu)
		{
			Debug.LogWarning("Attempted to split controller in non-menu state");
			return;
		}
		if (device.side != DevicePortion.Whole)
		{
			Debug.LogWarning("Cannot combine a device that is already split!");
			return;
		}
		// Each split adds one virtual device, so a split is refused once the count is at the
		// limit. For example, 3 devices can split to 4, and 4 cannot split.
		if (deviceCount >= MAX_VIRTUAL_DEVICES)
		{
			Debug.LogWarning("Cannot split controller anymore because it exceeds the controller limit of " + MAX_VIRTUAL_DEVICES);
			return;
		}
		Debug.Log("Splitting Controller...");


		// Create a second half split off the original controller, with a neighbouring link
		for (int i = 0; i < virtualDevices.Count; ++i)
		{
			if (virtualDevices[i].physicalDevice == device.physicalDevice)
			{
				// The Right half is built before the source becomes Left, so listeners of the
				// connect event still see the source as Whole for a moment.
				var a = new VirtualDevice(device, DevicePortion.Right);
				a.neighbour = virtualDevices[i];
				BindController(a);

				// Inserting right after the source keeps both halves of a pad next to each other
				// in the list order.
				virtualDevices.Insert(i + 1, a);
				OnControllerAttached(a);
				InvokeDeviceConnected(a);




				// Set the neighbour link in the source device
				virtualDevices[i].side = DevicePortion.Left;
				virtualDevices[i].neighbour = a;
				// Rebinding after the side changes lets the Left half's action sets pick up its
				// new portion.
				BindController(virtualDevices[i]);
				OnControllerUpdated(virtualDevices[i]);
				InvokeDeviceUpdated(virtualDevices[i]);

				break;
			}
		}


	}
	/// <summary>
	/// Joins a split device
	/// </summary>
	/// <param name="device"></param>
	public virtual VirtualDevice JoinDevice(VirtualDevice device)
	{
		if (device == null) return null;
		if (GameController.instance == null || GameController.instance.state != GameController.State.Menu)
		{
			Debug.LogWarning("Attempted to join controller in non-menu state");
			return null;
		}
		if (device.side == DevicePortion.Whole)
		{
			Debug.LogWarning("Cannot combine a device that is already whole!");
			return device;
		}


		// Just use the iterator method
		return JoinDevice(device.physicalDevice);
	}

	/// <summary>
	/// Joins a split device
	/// </summary>
	/// <param name="physicalDevice"></param>
	public virtual VirtualDevice JoinDevice(InputDevice physicalDevice)
	{
		if (physicalDevice == null) return null;
		if (GameController.instance.state != GameController.State.Menu)
		{
			Debug.LogWarning("Attempted to split device in non-menu state");
			return null;
		}
		Debug.Log("Attempting to combine physical device...");


		VirtualDevice remove = null;
		VirtualDevice whole = null;

		// Grab both virtual devices
		for (int i = 0; i < virtualDevices.Count; ++i)
		{
			if (physicalDevice == virtualDevices[i].physicalDevice)
			{
				// The Left half survives as Whole. Any other side found for this pad, normally
				// Right, is the one removed.
				if (virtualDevices[i].side == DevicePortion.Left)
				{
					whole = virtualDevices[i];

					// Modify the other device to have no neighbour. Should be dominant neighbour though
					virtualDevices[i].side = DevicePortion.Whole;
					virtualDevices[i].neighbour = null;
					BindController(virtualDevices[i]);
					OnControllerUpdated(virtualDevices[i]);
					InvokeDeviceUpdated(virtualDevices[i]);

				}
				else
				{
					remove = virtualDevices[i];
				}
			}
		}


		// Destroy
		if (remove != null)
		{
			Debug.Log("Detatatching Controller");
			remove.DestroyBindings();
			virtualDevices.Remove(remove);
			OnControllerDetatched(remove);
			InvokeDeviceDisconnected(remove);
		}
		// Returns null if no Left half existed for this pad.
		return whole;
	}

	/// <summary>
	/// Sets up all bindings for the controller based on the physical device style
	/// </summary>
	/// <param name="device"></param>
	protected void BindController(VirtualDevice device)
	{
		if (device == null)
		{
			Debug.LogWarning("Attempted to bind a null device!");
			return;
		}

		// Destroy old bindings
		device.DestroyBindings();

		// The launched user's menu set is built with the launched flag; this is checked again on
		// every rebind.
		bool isLaunched = (LaunchedUser != null) && (device == LaunchedUser.device);
		// A device with no hardware, such as the launched user's placeholder, gets default
		// bindings and no Switch variant.
		if (device.physicalDevice == null)
		{
			device.bindingsVehicle = new VehicleActionSet(device);
			device.bindingsAfterdeath = new AfterdeathActionSet(device);
			device.bindingsMenu = new MenuActionSet(device, isLaunched);
		}
		else
		{
			switch (device.physicalDevice.DeviceStyle)
			{
				// All Switch styles share one set of action classes; every other style uses the
				// default ones.
				case InputDeviceStyle.NintendoSwitchHandheld:
				case InputDeviceStyle.NintendoSwitchJoycon:
				case InputDeviceStyle.NintendoSwitchPro:
					device.bindingsMenu = new MenuActionSetSwitch(device, isLaunched);
					device.bindingsVehicle = new VehicleActionSetSwitch(device);
					device.bindingsAfterdeath = new AfterdeathActionSetSwitch(device);
					break;

				default:
					device.bindingsMenu = new MenuActionSet(device, isLaunched);
					device.bindingsVehicle = new VehicleActionSet(device);
					device.bindingsAfterdeath = new AfterdeathActionSet(device);
					break;
			}
		}

		// Signal Device is bound
		InvokeDeviceBound(device);
	}
	#endregion

	#region Events
	protected void InvokeUserUpdated(User user)
	{
		InvokeUserEvent(OnUserUpdated, user);
	}

	protected void InvokeUserConnected(User user)
	{
		InvokeUserEvent(OnUserConnected, user);
	}

	protected void InvokeUserDisconnected(User user)
	{
		InvokeUserEvent(OnUserDisconnected, user);
	}

	private void InvokeUserEvent(UserEvent evt, User user)
	{
		// Events with no subscribers are skipped. A throwing handler is logged and swallowed so
		// that device and user bookkeeping carries on.
		if (evt == null) return;
		try
		{
			evt(user);
		}
		catch (Exception ex)
		{
			Debug.LogError("Failed to invoke " + evt.Method.Name + ": " + ex.Message);
			Debug.LogException(ex);
		}
	}

	protected void InvokeDeviceConnected(VirtualDevice device)
	{
		InvokeDeviceEvent(OnDeviceConnected, device);
	}

	protected void InvokeDeviceDisconnected(VirtualDevice device)
	{
		InvokeDeviceEvent(OnDeviceDisconnected, device);
	}

	protected void InvokeDeviceUpdated(VirtualDevice device)
	{
		InvokeDeviceEvent(OnDeviceUpdated, device);
	}

	protected void InvokeDeviceBound(VirtualDevice device)
	{
		InvokeDeviceEvent(OnDeviceBound, device);
	}

	private void InvokeDeviceEvent(DeviceEvent evt, VirtualDevice device)
	{
		if (evt == null) return;
		try
		{
			evt(device);
		}
		catch (Exception ex)
		{
			Debug.LogError("Failed to invoke " + evt.Method.Name + ": " + ex.Message);
			Debug.LogException(ex);
		}
	}
	#endregion

	#region Player Abstraction
	/// <summary>
	/// Gets the user associated with the device if it exists
	/// </summary>
	/// <param name="device"></param>
	/// <returns></returns>
	public virtual User GetUser(VirtualDevice device)
	{
		if (device == null)
		{
			// A null device maps to the launched user; an unknown device maps to DefaultUser.
			// Neither case returns null.
			return LaunchedUser;
		}
		for (int i = 0; i < userlist.Count; ++i)
		{
			if (device.Equals(userlist[i].device))
			{
				return userlist[i];
			}
		}
		return DefaultUser;
	}

	/// <summary>
	/// Gets a user associated with the physical device and side if it's available
	/// </summary>
	/// <param name="physicalDevice">Physical device</param>
	/// <param name="side">Portion of the physical device</param>
	/// <returns></returns>
	public virtual User GetUser(InputDevice physicalDevice, DevicePortion side)
	{
		if (physicalDevice == null)
		{
			return LaunchedUser;
		}
		for (int i = 0; i < userlist.Count; ++i)
		{
			// Matches side before hardware, so a split pad's Left and Right users are told apart.
			if (userlist[i].device.side != side)
				continue;
			if (userlist[i].device.physicalDevice != physicalDevice)
				continue;
			return userlist[i];
		}
		return DefaultUser;
	}

	/// <summary>
	/// Gets a list of users connected to a physical device. Will not return users connected to virtual devices
	/// </summary>
	/// <param name="physicalDevice"></param>
	/// <returns></returns>
	public virtual List<User> GetUsers(InputDevice physicalDevice)
	{
		// A pad holds at most Whole, or Left plus Right, so three slots is more than enough.
		List<User> users = new List<User>(3);
		if (physicalDevice == null)
		{
			Debug.LogWarning("Attempted to get a list of users, but null physical device was supplied. Use the Launched User instead in the future");
			users.Add(LaunchedUser);
			return users;
		}
		for (int i = 0; i < userlist.Count; ++i)
		{
			var user = userlist[i].device;
			if (user.physicalDevice != physicalDevice)
				continue;

			users.Add(userlist[i]);
		}
		return users;
	}

	/// <summary>
	/// Gets a list of all users
	/// </summary>
	/// <returns></returns>
	public virtual List<User> GetUsers()
	{
		// Returns the live list, so a caller's changes alter the platform's users directly.
		return userlist;
	}


	/// <summary>
	/// Gets the user using the specified index in the list.
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public virtual User GetUser(int index)
	{
		// User[0] is always the launched user
		if (index == 0)
			return LaunchedUser;

		VirtualDevice ctrl = GetUserDevice(index);
		if (ctrl == null)
		{
			return DefaultUser;
		}
		return GetUser(ctrl);
	}

	/// <summary>
	/// Gets a user device using the given a given index. Used for displaying associated users
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public virtual VirtualDevice GetUserDevice(int index)
	{
		// User stored at index 0 of virtual device list, if one doesn't exist
		if (index == 0 && deviceCount == 0)
		{
			// With no pads connected, slot 0 shows the launched user's device.
			return LaunchedUser.device;
		}

		return GetVirtualDevice(index);
	}


	/// <summary>
	/// Clears the user list
	/// </summary>
	protected virtual void EmptyUsers()
	{
		userlist.Clear();
	}

	/// <summary>
	/// Registers a user onto the userlist
	/// </summary>
	/// <param name="user"></param>
	protected virtual void RegisterUser(User user)
	{
		if (userlist.Contains(user))
		{
			Debug.LogError("Attempted to add a user that is already on the list");
			return;
		}
		userlist.Add(user);
		InvokeUserConnected(user);
	}

	/// <summary>
	/// Unregisters a user from of the userlist
	/// </summary>
	/// <param name="user"></param>
	protected virtual bool RemoveUser(User user)
	{
		if (user == null) return false;

		// Protecttion against guest account removal
		if (user.isGuest)
		{
			// Guest and launch users are protected: a guest is never removed, and the launch user
			// only loses its device.
			Debug.LogWarning("Attempted to remove a guest account");
			return false;
		}
		// Protection against removing launch account device
		if (user.isLaunch)
		{
			// We'll just detatch the device instead of removing the launch account
			Debug.Log("Launch user is being removed from the list, so its device was probably lost.");
			// The launch user gets a device with no hardware, which is rebound so its bindings
			// stay usable.
			user.AssignDevice(new VirtualDevice(null));
			BindController(user.device);
		}
		// Only fires the disconnect event when the user really was in the list.
		if (userlist.Remove(user))
		{
			InvokeUserDisconnected(user);
			return true;
		}
		return false;
	}


	/// <summary>
	/// Notifies controller of a change
	/// </summary>
	/// <param name="user"></param>
	protected virtual void UpdateUser(User user)
	{
		InvokeUserUpdated(user);
	}


	/// <summary>
	/// Gets a physical device using the given index.
	/// </summary>
	/// <param name="index">Index.</param>
	public virtual InputDevice GetPhysicalDevice(int index)
	{
		// Indexes into InControl's device list, which is separate from the virtual devices and
		// unaffected by splits.
		if (index >= InputManager.Devices.Count || index < 0)
		{
			return null;
		}
		return InputManager.Devices[index];
	}
	#endregion
	#region Virtual Device Abstraction
	/// <summary>
	/// Gets a virtual device by enumeration index, for the Platform Manager
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public VirtualDevice GetVirtualDevice(int index)
	{
		if (index >= virtualDevices.Count || index < 0)
		{
			return null;
		}
		return virtualDevices[index];
	}

	/// <summary>
	/// Gets the first virtual device wrapped around the given physical device on the given side
	/// </summary>
	/// <param name="physicalDevice"></param>
	/// <param name="side"></param>
	/// <returns></returns>
	public VirtualDevice GetVirtualDevice(InputDevice physicalDevice, DevicePortion side)
	{
		foreach (var virtualDevice in virtualDevices)
		{
			if (virtualDevice.side != side)
				continue;
			if (virtualDevice.physicalDevice != physicalDevice)
				continue;

			return virtualDevice;
		}
		return null;
	}

	/// <summary>
	/// Gets all virtual devices involving the physical device encapsulated
	/// </summary>
	/// <param name="physicalDevice"></param>
	/// <returns></returns>
	public List<VirtualDevice> GetVirtualDevices(InputDevice physicalDevice, bool earlyExit = false)
	{
		List<VirtualDevice> vdevs = new List<VirtualDevice>();
		for (int i = 0; i < virtualDevices.Count; ++i)
		{
			if (physicalDevice != virtualDevices[i].physicalDevice)
				continue;

			vdevs.Add(virtualDevices[i]);
			if (earlyExit) return vdevs;
		}
		return vdevs;
	}

	/// <summary>
	/// Returns a list of all virtual devices
	/// </summary>
	/// <returns></returns>
	public List<VirtualDevice> GetVirtualDevices()
	{
		// Returns the live list; changing it skips the bind and connect events.
		return virtualDevices;
	}


	/// <summary>
	/// Plays audio on the virtual gamepad
	/// </summary>
	/// <param name="source"></param>
	/// <param name="device"></param>
	/// <param name="dualPlay"></param>
	public virtual void PlayControllerAudio(AudioSource source, VirtualDevice device, bool dualPlay = false)
	{
		// Do Nothing
	}


	/// <summary>
	/// Swaps a device around in the array, moving it to the front
	/// </summary>
	/// <param name="index"></param>
	public bool SwapDevices(int index, int target = 0)
	{
		if (index == target)
			return false;
		if (index < 0 || index >= virtualDevices.Count)
			return false;
		if (target < 0 || target >= virtualDevices.Count)
			return false;


		// Swap Locations
		var dev = virtualDevices[index];
		virtualDevices[index] = virtualDevices[target];
		virtualDevices[target] = dev;

		// Reassign Users
		InvokeDeviceUpdated(virtualDevices[index]);
		InvokeDeviceUpdated(virtualDevices[target]);

		// Rebinding after the swap lets the launched flag follow the device, not its slot.
		BindController(virtualDevices[index]);
		BindController(virtualDevices[target]);

		return true;
	}
	#endregion
	#region Platform Abstractions
	/// <summary>
	/// Whether or not the platform is currently saving
	/// </summary>
	public abstract bool IsSaving { get; }

	/// <summary>
	/// Whether or not the platform is currently loading
	/// </summary>
	public abstract bool IsLoading { get; }

	/// <summary>
	/// Whether or not this platform supports keyboard control. Almost always available for debug purposes, unless
	/// the application is specifically designed around an input device
	/// </summary>
	public abstract bool AllowKeyboard { get; }

	/// <summary>
	/// Saves the data of the given user
	/// </summary>
	/// <param name="user">User object reference</param>
	/// <returns></returns>
	public abstract bool Save(User user);

	/// <summary>
	/// Loads the data of the given user
	/// </summary>
	/// <param name="user">User object reference</param>
	/// <returns></returns>
	public abstract SaveData Load(User user);

	/// <summary>
	/// Returns the type of device style to use as the default bindings (Note that this can be overrided once the device is initialized)
	/// </summary>
	public abstract InputDeviceStyle DefaultDeviceStyle { get; }

	/// <summary>
	/// Returns the platform type
	/// </summary>
	public abstract PlatformType Type { get; }
	#endregion
	#region Members
	// Current user list
	[SerializeField]
	protected List<User> userlist = new List<User>(MAX_USERS);

	// Collection of virtual devices
	[SerializeField]
	protected List<VirtualDevice> virtualDevices = new List<VirtualDevice>(MAX_VIRTUAL_DEVICES);
	#endregion

	/// <summary>
	/// Gets the launched user
	/// </summary>
	public abstract User LaunchedUser { get; }

	public virtual void AwardTrophy(User user, Constants.Trophies trophy)
	{
		// Base behaviour only logs; platforms that support trophies override this.
		Debug.LogWarning("<color=#FFFF00>Attempted to award <color=#FFAAAA>" + trophy + "</color> to " + user.username + "(" + user.isLaunch + "), but this platform has not implemented trophies.</color>");
	}

	public void AwardTrophyGlobally(Constants.Trophies trophy)
	{
		foreach (var user in userlist)
		{
			AwardTrophy(user, trophy);
		}
	}

	/// <summary>
	/// Saves all user profiles at once
	/// </summary>
	/// <returns></returns>
	public virtual bool SaveAll()
	{
		bool succeedAll = true;
		// Tries every user even after a failure, and returns false if any single save failed.
		foreach (var user in userlist)
		{
			if (!Save(user))
			{
				succeedAll = false;
			}
		}
		return succeedAll;
	}

	/// <summary>
	/// Deinitializes the platform on destroy
	/// </summary>
	void OnDestroy()
	{
		// Deinitialize all common data
		PreDeinitinalize();

		// Deinitialize the data specific to this platform
		Deinitialize();
	}

	#region Event Handling
	/// <summary>
	/// Delegate for a virtual device event
	/// </summary>
	/// <param name="device"></param>
	public delegate void DeviceEvent(VirtualDevice device);

	/// <summary>
	/// Delegate for a user event
	/// </summary>
	/// <param name="user"></param>
	public delegate void UserEvent(User user);
	#endregion
}
