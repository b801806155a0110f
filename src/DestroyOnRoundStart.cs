/// <summary>
/// Empty MonoBehaviour with no members, so attaching it only marks a GameObject with its type.
/// </summary>
public class DestroyOnRoundStart : UnityEngine.MonoBehaviour
{
}
