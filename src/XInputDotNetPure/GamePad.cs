using System;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    /// <summary>
    /// Allows to read the current state of a gamepad controller.
    /// </summary>
    public class GamePad
    {
        /// <summary>
        /// Returns the current state of the controller.
        /// </summary>
        /// <param name="playerIndex">Player index.</param>
        /// <returns>The State of the controller.</returns>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            // The buffer is sized to the managed RawState layout so the native call writes exactly
            // one structure into it.
            IntPtr ptrState = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GamePadState.RawState)));
            try
            {
                // Only a zero result counts as success; the buffer is still read and wrapped when
                // the call fails.
                uint result = Imports.XInputGamePadGetState((uint)playerIndex, ptrState);

                GamePadState.RawState rawState
                    = (GamePadState.RawState)Marshal.PtrToStructure(ptrState, typeof(GamePadState.RawState));

                return new GamePadState(result == 0u, rawState);
            }
            finally
            {
                // Runs even if the native call or the unmarshalling throws, so the buffer is never
                // leaked.
                Marshal.FreeHGlobal(ptrState);
            }
        }

        /// <summary>
        /// Sets the vibration motor speeds.
        /// </summary>
        /// <param name="playerIndex">Player index.</param>
        /// <param name="leftMotor">Speed between 0.0f to 1.0f for the left motor. Low-frequency.</param>
        /// <param name="rightMotor">Speed between 0.0f to 1.0f for the right motor. High-frequency.</param>
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Imports.XInputGamePadSetState((uint)playerIndex, leftMotor, rightMotor);
        }
    }
}
