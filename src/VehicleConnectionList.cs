/*
 * Tracks which other vehicles are in contact, as one bit per player index plus a running count.
 * For player indices under 8, adding or removing the same vehicle twice has no extra effect.
 */
using System;
using UnityEngine;

[Serializable]
public class VehicleConnectionList
{
    [Flags]
    public enum PlayerCollisionFlag
    {
        None = 0,
        P1 = 1,
        P2 = 2,
        P3 = 4,
        P4 = 8,
        P5 = 16,
        P6 = 32,
        P7 = 64,
        P8 = 128
    }

    [EnumFlag(isReadonly = true)]
    [SerializeField]
    PlayerCollisionFlag _connections;

    [SerializeField]
    [Readonly(editableInPlaymode: true)]
    int _count;

    public PlayerCollisionFlag Connections => _connections;

    public int Count => _count;

    public bool HasCollision(VehicleController vehicle)
    {
        PlayerCollisionFlag flag = GetCollisionFlag(vehicle);
        // A vehicle whose flag is None never reads as connected.
        return (_connections & flag) != PlayerCollisionFlag.None;
    }

    public bool AddCollision(VehicleController vehicle)
    {
        if (HasCollision(vehicle))
            return false;

        _connections |= GetCollisionFlag(vehicle);
        _count++;

        return true;
    }

    public bool RemoveCollision(VehicleController vehicle)
    {
        if (!HasCollision(vehicle))
            return false;

        _connections &= ~GetCollisionFlag(vehicle);
        _count--;

        // A negative count means the bits and the count disagree, so both are reset.
        if (_count < 0)
        {
            Debug.LogError("Remove Collision Desync!");
            ResetCollisions();
        }

        return true;
    }

    public void ResetCollisions()
    {
        _count = 0;
        _connections = PlayerCollisionFlag.None;
    }

    public static PlayerCollisionFlag GetCollisionFlag(VehicleController vehicle)
    {
        if (vehicle.player.playerIndex >= 8)
            return PlayerCollisionFlag.None;
        // The flag is 2 raised to index + 1, e.g. index 0 gives 2 (P2) and index 2 gives 8 (P4).
        return (PlayerCollisionFlag)(int)Mathf.Pow(2, vehicle.player.playerIndex + 1);
    }
}
