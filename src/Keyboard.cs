/*
 * Polls keyboard and mouse through Unity's Input once per frame and exposes the results as public
 * flags on a singleton, which other code reads instead of querying keys itself. Enter, escape and
 * pcInputSelect are always refreshed; while the PCInputDialog singleton reports open, Update
 * returns early and the later flags keep their values from the last full frame. Arrow and slider
 * keys repeat at a fixed real-time rate while held. Powerup methods query Input directly when
 * called.
 */
using UnityEngine;

public class Keyboard : UnitySingleton<Keyboard> {
    public bool up;
    public bool down;
    public bool left;
    public bool right;

    public bool pcInputSelect;
    public bool select;
    public bool one;
    public bool two;
    public bool three;
    public bool four;
    public bool setRandomAcrossPlayers;
    public bool select_hold;
    public bool startGame;
    public bool skipSplash;
    public bool openSettings;
    public bool pause;
    public bool nextRound;
    public bool kickstarter;
    public bool sliderIncrement;
    public bool sliderDecrement;
    public bool escape;
    public bool enter;
    public bool delete;
    public bool openFullFlat;
    public bool sliderOpen;
    public bool sliderClose;
    public bool toggle8Players;
    public bool stats;
    public bool perPlayerAny;
    public bool moreInfo;
    public bool reset;
    public bool reset_hold;
    public bool changeSettings_hold;
    public bool quitMatch_hold;
    public bool toggleScoreboard;
    public bool refreshVoting;
    public bool openPhotoMode;
    public bool[] addBuddy = new bool[4];

    private float lastSliderMove;
    private float lastDirectionMove;
    /// <summary>
    /// Seconds between repeated arrow moves; slider repeats use a quarter of this, 0.0375 s.
    /// </summary>
    private float interval = 0.15f;
    public bool[] perPlayer = new bool[4];
    private KeyCode powerupCircle = KeyCode.X;
    private KeyCode powerupSquare = KeyCode.Z;
    private KeyCode powerupTriangle = KeyCode.C;

    public Keyboard() {
    }

    // Update is called once per frame
    private void Update() {
        // Read before the dialog check so Enter and Escape still reach an open dialog while other
        // input is suspended.
        enter = false;
        escape = false;
        enter |= Input.GetKeyDown(KeyCode.Return);
        escape |= Input.GetKeyDown(KeyCode.Escape);
        pcInputSelect = Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.X);
        if (UnitySingleton<PCInputDialog>.instance.IsOpen()) {
            return;
        }

        toggle8Players = Input.GetKey(KeyCode.F8);
        addBuddy[0] = Input.GetKeyDown(KeyCode.F1);
        addBuddy[1] = Input.GetKeyDown(KeyCode.F2);
        addBuddy[2] = Input.GetKeyDown(KeyCode.F3);
        addBuddy[3] = Input.GetKeyDown(KeyCode.F4);
        stats = Input.GetKeyDown(KeyCode.S);
        moreInfo = Input.GetKeyDown(KeyCode.I);
        // R also sets refreshVoting below, so one press raises both flags.
        reset = Input.GetKeyDown(KeyCode.R);
        reset_hold = Input.GetKey(KeyCode.R);
        changeSettings_hold = Input.GetKey(KeyCode.C);
        quitMatch_hold = Input.GetKey(KeyCode.Q);
        setRandomAcrossPlayers = false;
        openFullFlat = Input.GetKeyDown(KeyCode.O);
        // Fires on release of Delete, not on press.
        delete = Input.GetKeyUp(KeyCode.Delete);
        toggleScoreboard = Input.GetKeyDown(KeyCode.T);
        refreshVoting = Input.GetKeyDown(KeyCode.R);
        openPhotoMode = Input.GetKeyDown(KeyCode.P);

        // A held arrow counts only if more than interval has passed since the last accepted move,
        // so holding a key repeats instead of firing every frame.
        right = false;
        left = false;
        down = false;
        up = false;
        if (Input.GetKey(KeyCode.RightArrow)) {
            right = direction();
        }

        if (Input.GetKey(KeyCode.LeftArrow)) {
            left = direction();
        }

        if (Input.GetKey(KeyCode.DownArrow)) {
            down = direction();
        }

        if (Input.GetKey(KeyCode.UpArrow)) {
            up = direction();
        }

        // The timestamp is stamped once, after all four checks, so two arrows pressed in the same
        // frame both register. Example: last move at 10.0 s, now 10.2 s: right and up are both
        // true, and the next move is allowed after 10.35 s.
        if (right || left || down || up) {
            if (direction()) {
                lastDirectionMove = Time.realtimeSinceStartup;
            }
        }

        sliderIncrement = false;
        sliderDecrement = false;
        if (Input.GetKey(KeyCode.Period)) {
            sliderIncrement = sliderMove();
        }

        if (Input.GetKey(KeyCode.Comma)) {
            sliderDecrement = sliderMove();
        }

        // Same pattern as the arrows, with the shorter 0.0375 s gap.
        if (sliderIncrement || sliderDecrement) {
            if (sliderMove()) {
                lastSliderMove = Time.realtimeSinceStartup;
            }
        }
        // S also drives stats: the press opens the slider and the release closes it.
        sliderOpen = Input.GetKeyDown(KeyCode.S);
        sliderClose = Input.GetKeyUp(KeyCode.S);
    }

    private bool direction() {
        return (Time.realtimeSinceStartup - lastDirectionMove) > interval;
    }

    private bool sliderMove() {
        return (Time.realtimeSinceStartup - lastSliderMove) > (interval * 0.25f);
    }

    /// <summary>
    /// Returns the lowest index whose flag is set, or -1 if none is set. It reads the array through
    /// the singleton instance, not this.
    /// </summary>
    public int PerPlayerPlayer() {
        for (int i = 0; i < 4; ++i) {
            if (Keyboard.instance.perPlayer[i])
                return i;
        }

        return -1;
    }
    public bool PerPlayerHeld() {
        return perPlayerAny;
    }
    public bool GetKeyDown(KeyCode keyCode) {
        return Input.GetKeyDown(keyCode);
    }

    /// <summary>
    /// The right mouse button also triggers the square powerup.
    /// </summary>
    public bool PowerupSquare() {
        return Input.GetMouseButtonDown(1) || Input.GetKeyDown(powerupSquare);
    }

    public bool PowerupCircle() {
        return Input.GetKeyDown(powerupCircle);
    }

    public bool PowerupTriangle() {
        return Input.GetKeyDown(powerupTriangle);
    }

    public bool PowerupSquareHold() {
        return Input.GetMouseButton(1) || Input.GetKey(powerupSquare);
    }

    public bool PowerupCircleHold() {
        return Input.GetKey(powerupCircle);
    }

    public bool PowerupTriangleHold() {
        return Input.GetKey(powerupTriangle);
    }
}
