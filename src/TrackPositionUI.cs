/*
 * Shows the owning split-screen player's current place, with its ordinal suffix, while a round or
 * its intro is running, and recomputes the ranks every frame. The small and big text pairs get the
 * same values. ShowStartOfRace and ShowEndOfRace choose which pair is visible, and the score
 * screens clear the big pair.
 */
using UnityEngine;

using UnityEngine.UI;

public class TrackPositionUI : MonoBehaviour
{
    public Text place;
    public Text ordinal;
    public Text placeBig;
    public Text ordinalBig;

    public LocalizedTerm st;
    public LocalizedTerm nd;
    public LocalizedTerm rd;
    public LocalizedTerm th;

    TypedGameModifierRow<WorldModifierRoundRanking> ranking;
    int[] playerIndexAtRank;
    SplitScreenCamera parent;
    Canvas parentCanvas;
    void Start()
    {
        parent = GetComponentInParent<SplitScreenCamera>();
        ranking = new TypedGameModifierRow<WorldModifierRoundRanking>(0);
        parentCanvas = GetComponentInParent<Canvas>();
    }

    void Update()
    {
        if (!parentCanvas.enabled)
            return;

        if (GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundIntro)
        {
            // GetPosition is zero-based and returns -1 when the player is not ranked, which shows
            // as 0 with the th suffix.
            int position = GetPosition() + 1;
            place.text = position.ToString();
            ordinal.text = GetOrdinal(position);
            placeBig.text = place.text;
            ordinalBig.text = ordinal.text;
        }

        if (GameController.instance.state == GameController.State.RoundScores || GameController.instance.state == GameController.State.MatchScores)
        {
            placeBig.text = ordinalBig.text = string.Empty;
        }
    }


    int GetPosition()
    {
        ranking.selected.CalcRanks();
        playerIndexAtRank = ranking.selected.playerIndexAtRank;
        for (int i = 0; i < playerIndexAtRank.Length; i++)
        {
            // Scans the rank slots for the player that owns the parent camera; the matching slot
            // index is that player's place.
            if (playerIndexAtRank[i] == parent.playerObj.playerIndex)
                return i;
        }

        return -1;
    }

    LocalizedTerm GetOrdinal(int place)
    {
        // The suffix depends on the last digit, except that 11, 12 and 13 take th. For example, 1
        // and 21 give st, 12 gives th and 23 gives rd.
        if (place % 10 == 1 && place != 11)
            return st;
        else if (place % 10 == 2 && place != 12)
            return nd;
        else if (place % 10 == 3 && place != 13)
            return rd;
        else
            return th;
    }

    public void ShowStartOfRace()
    {
        place.enabled = ordinal.enabled = true;
        placeBig.enabled = ordinalBig.enabled = false;
    }

    public void ShowEndOfRace()
    {
        place.enabled = ordinal.enabled = false;
        placeBig.enabled = ordinalBig.enabled = true;
    }
}
