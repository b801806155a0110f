/// <summary>
/// Named anchor points for pickups, from Front at zero through to Floor.
/// </summary>
public enum PickupAnchor
{
	Front,
	Back,
	Top,
	Center,
	Bonnet,
	Boot,
	Floor
}
