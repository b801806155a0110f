/*
 * Each frame, unless the game controller's state is RoundIntro or Round, switches off every object
 * in children that is still active.
 */
using UnityEngine;

public class DestroyCountdownObjectsInMenu : MonoBehaviour
{
	public GameObject[] children;

	private void Update()
	{
		if (GameController.instance.state != GameController.State.RoundIntro && GameController.instance.state != GameController.State.Round)
		{
			for (int i = 0; i < children.Length; i++)
			{
				if (children[i].activeSelf)
				{
					children[i].SetActive(false);
				}
			}
		}
	}
}
