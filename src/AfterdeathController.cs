using UnityEngine;
using UnityEngine.UI;
using InControl;

/// <summary>
/// Handles player crosshairs and input in the afterdeath state.
/// </summary>
[RequireComponent(typeof(Image))]
public class AfterdeathController : IListenToMainGameEvents {
	/// <summary>
	/// Enumerates all supported abilities, currently served by abilityX members.
	/// </summary>
	public enum AfterdeathAbility {
		None = 0,
		Shockwave,
		Mine,
		Skyjunk,
		DropPickup,
		RemovePickup,
		SkyBananas,
		SkyBricks,
		SkyRamps
	}

	/// <summary>
	/// The fill od the crosshair.
	/// </summary>
	[Tooltip("The fill od the crosshair.")]
	[SerializeField]
	private Image _crosshairFill;

	/// <summary>
	/// A reference to the crosshair image component.
	/// </summary>
	[HideInInspector]
	public Image _crosshair;

	/// <summary>
	/// Is this afterdeath controller enabled?
	/// </summary>
	[Readonly(false, false)]
	[SerializeField]
	private bool _enabled;

	/// <summary>
	/// The player which this crosshair is controlled by.
	/// </summary>
	[Readonly(false, false)]
	[SerializeField]
	private PlayerObj _player;

	/// <summary>
	/// Indicates the last time the ability was used to derive when the ability
	/// will be ready.
	/// </summary>
	[HideInInspector]
	public float _lastFireTime;

	/// <summary>
	/// Currently enabled ability. Null to disable afterdeath.
	/// </summary>
	[Tooltip("Currently enabled ability. Null to disable afterdeath.")]
	public IAfterdeathAbility activatedAbility;
	public IAfterdeathAbility abilityShockwave;
	public IAfterdeathAbility abilityMine;
	public IAfterdeathAbility abilitySkyjunk;
	public IAfterdeathAbility abilityDropPickup;
    public IAfterdeathAbility abilityRemovePickup;
	public IAfterdeathAbility abilitySkyBananas;
	public IAfterdeathAbility abilitySkyBricks;
	public IAfterdeathAbility abilitySkyRamps;

	/// <summary>
	/// Is a game played?
	/// </summary>
	public bool inRound;

	/// <summary>
	/// Created lazily the first time the controller is enabled with a player set, since it needs
	/// that player's number.
	/// </summary>
	TypedGameModifierRow<PlayerModifierAfterdeathEnabledOnMatchPoint> matchPointGentlemansAgreementRow;

	[SerializeField][Range(0f, 1f)]
	private float _crosshairDarken = 0.5f;

	/// <summary>
	/// How long until the ability is enabled again.
	/// </summary>
	public float cooldown = 5f;

	/// <summary>
	/// Charge speed of the crosshair tied to its fill state.
	/// </summary>
	public float chargeSpeed = 1f;

	/// <summary>
	/// Represents the translational speed of the crosshair.
	/// </summary>
	[Range(0f, 1f)]
	public float translationSpeed = 0.1f;

	/// <summary>
	/// Gets a value indicating whether this crosshair is enabled.
	/// </summary>
	/// <value><c>true</c> if is enabled; otherwise, <c>false</c>.</value>
	public bool isEnabled {
		get {
			return _enabled;
		}
	}

	/// <summary>
	/// Gets the player which is controlling this crosshair.
	/// </summary>
	/// <value>The player.</value>
	public PlayerObj player {
		get {
			return _player;
		}
	}

	void Start() {
		_crosshair = GetComponent<Image>();
		SetState(false);
		inRound = false;
	}

	/// <summary>
	/// Called when [round start] is called.
	/// </summary>
	public override void OnRoundStart() {
		inRound = true;
		SetState(false);
	}

	/// <summary>
	/// Called when [round end] is called.
	/// </summary>
	public override void OnRoundEnd() {
		inRound = false;
		SetState(false);
	}

	void Update() {
		if(!isEnabled || player == null || !player.playerIsHuman)
			return;
		

		VirtualDevice device = player.Device;
		if(device == null) return;


		// Hidden outside the Round state but still moved and charged; it is re-shown as soon as
		// the state returns to Round.
		if(GameController.instance.state != GameController.State.Round) {
			_crosshairFill.enabled = _crosshair.enabled = false;
		} else {
			if(!_crosshair.enabled) {
				_crosshairFill.enabled = _crosshair.enabled = true;
			}
		}


		Vector2 move = device.bindingsAfterdeath.Cursor;

		// Speed scales with screen size: at translationSpeed 0.1 on a 1920-wide screen, full stick
		// moves 192 pixels per second.
		float xTranslationAmount = Screen.width * translationSpeed;
		float yTranslationAmount = Screen.height * translationSpeed;

		_crosshair.rectTransform.Translate(new Vector2(move.x * xTranslationAmount, move.y * yTranslationAmount)
			* Time.deltaTime);

		Vector2 position = _crosshair.rectTransform.position;
		position.x = Mathf.Clamp(position.x, 0f, Screen.width);
		position.y = Mathf.Clamp(position.y, 0f, Screen.height);

		_crosshair.rectTransform.position = position;


		// how long until we can fire again?
		float crosshairFill = Mathf.Clamp((Time.time - _lastFireTime) / cooldown, 0f, 1f);
		_crosshairFill.fillAmount = crosshairFill;

		if(device.bindingsAfterdeath.UseAbility.WasPressed) {
			if(activatedAbility && crosshairFill >= 1f) {
				activatedAbility.OnUse(this, _crosshair.rectTransform.position);
			}
		}
	}

	/// <summary>
	/// Sets the state of this crosshair.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetState(bool enabled) {
		// Outside a round the crosshair is always disabled, whatever the caller asks.
		if(!inRound) enabled = false;


		if(enabled) { // Gentleman's agreement
			if(matchPointGentlemansAgreementRow == null && player != null) {
				matchPointGentlemansAgreementRow = new TypedGameModifierRow<PlayerModifierAfterdeathEnabledOnMatchPoint>(player.playerNumber);
			}

			// When the modifier is off, no one may use afterdeath while a living player is on
			// match point.
			if(matchPointGentlemansAgreementRow != null && !matchPointGentlemansAgreementRow.selected.isEnabled) {
				if(ScoreController.instance.IsAnyoneOnMatchPointAlive()) {
					enabled = false;
				}
			}

		}

		// Re-centred whenever disabled, so each activation starts mid-screen.
		if(!enabled) {
			Vector2 position = _crosshair.rectTransform.position;
			position.x = Screen.width / 2.0f;
			position.y = Screen.height / 2.0f;

			_crosshair.rectTransform.position = position;
		}

		// Without an ability, a player or a human player it always stays disabled.
		enabled = activatedAbility && enabled && player != null && player.playerIsHuman;


		_crosshair.enabled = enabled;
		_crosshairFill.enabled = enabled;

		_enabled = enabled;
	}

	/// <summary>
	/// Sets the player.
	/// </summary>
	/// <param name="player">The player.</param>
	public void SetPlayer(PlayerObj player) {
		_player = player;

		_crosshair.color = _player.Color * _crosshairDarken;
		_crosshairFill.color = _player.Color;

		name = "Crosshair P" + _player.playerIndex;
	}

	/// <summary>
	/// Sets the ability.
	/// </summary>
	/// <param name="ability">The ability.</param>
	public void SetAbility(AfterdeathAbility ability) {
		// Only the chosen ability component stays enabled; None or an unknown value leaves all of
		// them off.
		DisableAllAbilities();

		switch(ability) {
		default:
			activatedAbility = null;
			break;
		case AfterdeathAbility.Shockwave:
			activatedAbility = abilityShockwave;
			break;
		case AfterdeathAbility.Mine:
			activatedAbility = abilityMine;
			break;
		case AfterdeathAbility.Skyjunk:
			activatedAbility = abilitySkyjunk;
			break;
		case AfterdeathAbility.DropPickup:
			activatedAbility = abilityDropPickup;
			break;
		case AfterdeathAbility.RemovePickup:
			activatedAbility = abilityRemovePickup;
			break;
		case AfterdeathAbility.SkyBananas:
			activatedAbility = abilitySkyBananas;
			break;
		case AfterdeathAbility.SkyBricks:
			activatedAbility = abilitySkyBricks;
			break;
		case AfterdeathAbility.SkyRamps:
			activatedAbility = abilitySkyRamps;
			break;
		}

		if(activatedAbility)
			activatedAbility.enabled = true;
	}

	/// <summary>
	/// Disables all ability components.
	/// </summary>
	private void DisableAllAbilities() {
		// Every ability field must be assigned, or this throws before any ability is chosen.
		abilityShockwave.enabled = false;
		abilityMine.enabled = false;
		abilitySkyjunk.enabled = false;
		abilityDropPickup.enabled = false;
		abilityRemovePickup.enabled = false;
		abilitySkyBananas.enabled = false;
		abilitySkyBricks.enabled = false;
		abilitySkyRamps.enabled = false;
	}
}
