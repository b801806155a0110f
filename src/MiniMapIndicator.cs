using UnityEngine;

public class MiniMapIndicator : MonoBehaviour {
    PlayerObj player;
	void Start () {
        player = GetComponentInParent<PlayerObj>();
        // Detaching keeps the marker's size independent of the player's scale; the player is
        // cached first because the parent link is lost.
        transform.parent = null; // unparent because we don't want x and y to be scaled up a stupid amount
        transform.rotation = Quaternion.Euler(90f,0,0);
    }

    private void LateUpdate()
    {
        // Player 3 offsets by 11 units and player 0 by 14, so lower-numbered players sit further
        // along the offset.
        int playerNum = 4 - player.playerNumber; // 3 == index 0, 2 == index 1 etc... 

        transform.position = player.transform.position + (transform.forward * -(playerNum+10)); // set the offset at a size that keeps them in front...k
    }
}
