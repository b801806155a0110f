/*
 * Declares a PlayerModifierAIFriend subtype that adds no behaviour of its own.
 */
using UnityEngine;

public class PlayerModifierAINone : PlayerModifierAIFriend
{

}
