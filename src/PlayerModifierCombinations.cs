/*
 * Abstract modifier base that adds an avatar texture, with one concrete subclass that adds nothing
 * further.
 */
using UnityEngine;

public abstract class PlayerModifierAIFriend : GameModifier
{
	public Texture2D avatar;
}

public class PlayerModifierAIGeneric : PlayerModifierAIFriend
{
}
