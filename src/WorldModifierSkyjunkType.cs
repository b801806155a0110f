/*
 * Holds a skyjunk mode of None, All or Specific, plus specificJunkIndex.
 */
using UnityEngine;

public class WorldModifierSkyjunkType : GameModifier {
	public enum Type { None, All, Specific };
	public Type type = Type.None;
    public int specificJunkIndex;
}
