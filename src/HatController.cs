/*
 * Keeps a list of Hat children and shows only the one whose type matches the chosen type. It
 * passes the owner's colour and the active state on to that hat. SetPlayer, SetColor and SetState
 * call into _currentHat directly, so a current hat must first be chosen by SetHat or FindHats.
 * SetBody re-parents the whole controller to a vehicle body's crown anchor.
 */
using UnityEngine;

public class HatController : MonoBehaviour
{
    [SerializeField, Tooltip("The current type selected")]
    private Hat.Type _currentType = Hat.Type.PoliceSiren;
    public Hat.Type CurrentType { get { return _currentType; } }

    [SerializeField, Readonly, Tooltip("The current hat selected")]
    private Hat _currentHat;
    public Hat CurrentHat { get { return _currentHat; } }

    [SerializeField, Readonly, Tooltip("Is the hat currently enabled?")]
    private bool _hatActive;
    public bool HatActive { get { return _hatActive; } }

    [SerializeField, Tooltip("The list of hats")]
    private Hat[] _hatList;

    [SerializeField, Readonly, Tooltip("The owner of the hat controller")]
    private PlayerObj owner;

    [SerializeField, Readonly, Tooltip("The current colour of the hat.")]
    private Color color;

    private void Start()
    {
        //For testing
        SetHat(Hat.Type.PoliceSiren, false);
    }

    public void SetPlayer(PlayerObj player)
    {
        owner = player;

        // The player's colour is stored and pushed to the current hat right away.
        SetColor(player.Color);
    }

    public void SetBody(VehicleBody body)
    {
        // Setting parent keeps the world position, so the local position and scale are reset to
        // seat the hat exactly on the anchor.
        transform.parent = body.anchorCrown;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public void SetState(bool enable)
    {
        _currentHat.gameObject.SetActive(enable);
        _hatActive = enable;
    }

    public void SetColor(Color color)
    {
        this.color = color;
        _currentHat.SetColor(color);
    }

    public void SetHat(Hat.Type type, bool enable = true)
    {
        for (int i = 0; i < _hatList.Length; i++)
        {
            bool matches = _hatList[i].type.Equals(type);
            // A hat is shown only when it matches and this component is enabled. With duplicate
            // types the last match becomes current. If nothing matches, the current hat stays as
            // it was.
            _hatList[i].gameObject.SetActive(matches && this.enabled);

            if (matches)
            {
                _currentType = type;
                _currentHat = _hatList[i];
                _hatActive = this.enabled;
                // The stored colour is reapplied so a newly chosen hat matches its owner.
                _currentHat.SetColor(color);
            }
        }
    }

    [Button("Disable Hats", 255, 106, 0)]
    public void DisableHats()
    {
        for (int i = 0; i < _hatList.Length; i++)
        {
            _hatList[i].gameObject.SetActive(false);
        }
    }

    [Button("Find Hats", 50,255,50)]
    public void FindHats()
    {
        // Passing true includes inactive children, so hats hidden by SetHat are still found; the
        // first one found becomes current.
        _hatList = GetComponentsInChildren<Hat>(true);
        if(_hatList.Length > 0)
        {
            _currentHat = _hatList[0];
            _currentType = _hatList[0].type;
        }
    }

    [Button("Toggle Hat State")]
    private void ToggleHatState()
    {
        // Reselecting first makes the current hat the visible one before its active state is
        // flipped.
        SetHat(_currentType, true);
        SetState(!_hatActive);
        transform.localPosition = Vector3.zero;
    }

    [Button("Update Hat State")]
    private void UpdateHatState()
    {
        SetHat(_currentType, true);
    }
}
