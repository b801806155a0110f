/*
 * Shows a player's avatar on the sibling RawImage and redraws it whenever the platform reports any
 * user change. UpdateImage picks, in order, the AI texture for a non-human player slot, then the
 * fetched user's avatar, then the default texture.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class AvatarImage : MonoBehaviour {
    private RawImage image;
    [Tooltip("The default 'no avatar' texture")]
    public Texture2D defaultTexture;
    [Tooltip("The texture for the AI")]
    public Texture2D aiTexture;
    [Tooltip("The current avatar")]
    public Texture2D avatar;
    [SerializeField]
    [Tooltip("The target user index")]
    private int userIndex;
    /// <summary>
    /// Cached once UpdateImage fetches it; SetUserIndex clears it so the next update looks up the
    /// new index.
    /// </summary>
    [SerializeField]
    private User user;

    private void Awake() {
        image = GetComponent<RawImage>();
    }

    private void Start() {
        // Subscribed in Start and removed in OnDestroy, where removal is skipped if the platform
        // singleton no longer exists.
        Platform.instance.OnUserUpdated += OnUserUpdated;
    }

    private void OnDestroy() {
        if (Platform.exists) {
            Platform.instance.OnUserUpdated -= OnUserUpdated;
        }
    }

    private void OnUserUpdated(User user) {
        UpdateImage();
    }

    public void SetUserIndex(int index) {
        user = null;
        userIndex = index;
        UpdateImage();
    }

    public void UpdateImage() {
        if (user == null) {
            user = Platform.instance.GetUser(userIndex);
        }
        if (GameController.instance && GameController.instance.playerObjs.Length > userIndex && !GameController.instance.playerObjs[userIndex].playerIsHuman) {
            avatar = aiTexture;
        } else {
            avatar = user == null ? null : user.avatar;
        }
        if (avatar == null) {
            avatar = defaultTexture;
        }
        image.texture = avatar;
    }
}
