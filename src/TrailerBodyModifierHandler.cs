/// <summary>
/// Switches a trailer to the body whose type matches the requested model, activating that body,
/// notifying it and setting its emission to 1, while deactivating every other body. Init runs on
/// every Set, so the trailer and player references are fetched even when Set is called before this
/// component's own Start.
/// </summary>
public class TrailerBodyModifierHandler : IListenToMainGameEvents
{
	private TypedGameModifierRow<PlayerModifierTrailerModel> trailerBodyRow;

	private PlayerObj player;

	private TrailerController trailer;

	private void Init()
	{
		trailer = GetComponent<TrailerController>();
		player = trailer.owner.player;
	}

	public void Set(PlayerModifierTrailerModel.Type type)
	{
		Init();
		for (int i = 0; i < trailer.trailerBodies.Length; i++)
		{
			TrailerController.TrailerBodyReference trailerBodyReference = trailer.trailerBodies[i];
			if (trailerBodyReference.type == type)
			{
				trailer.currentBody = trailerBodyReference.bodyParent;
				trailer.currentBody.gameObject.SetActive(value: true);
				trailer.currentBody.OnBodyEnabled();
				trailer.currentBody.SetEmission(1f);
			}
			else
			{
				trailerBodyReference.bodyParent.gameObject.SetActive(value: false);
				if ((bool)trailer.currentBody)
				{
					trailer.currentBody.OnBodyDisabled();
				}
			}
		}
	}
}
