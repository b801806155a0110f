/// <summary>
/// Enumerates damage kinds with explicit serializable values zero to seven, so stored numbers stay
/// fixed.
/// </summary>
[System.Serializable]
public enum DamageType
{
	  Raw 				= 0,
	  Projectile 		= 1,
	  Electric 			= 2,
	  Energy 			= 3,
	  Fire 				= 4,
	  Explosive 		= 5,
	  Collision 		= 6,
	  Enviromental 		= 7
}
