/*
 * Drives the same per-player selection state as its base class, but draws it through colour
 * properties on one material instead of a ring of UI images. Each slice writes its colour to a
 * shader property chosen by its player index, and unselected players are written as clear. The
 * slice count goes to the material's "_Players" value. No slice GameObjects are created, so the
 * base class has nothing to destroy when it rebuilds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplePlayerSelectQuad : MultiplePlayerSelect
{
    public Renderer targetRenderer;
    Material m_targetMat;
    /// <summary>
    /// Indexed by slice.player, so only players 0 to 3 have a property.
    /// </summary>
    string[] matProperties = new string[] { "_Player1Colour", "_Player2Colour", "_Player3Colour", "_Player4Colour" };

    public Material targetMat
    {
        get
        {
            // The first access clones the renderer's shared material and assigns the copy, so
            // later colour changes affect this renderer only.
            if (m_targetMat == null)
            {
                m_targetMat = new Material(targetRenderer.sharedMaterial);
                targetRenderer.material = m_targetMat;
            }
            return m_targetMat;
        }
    }

    protected override void Process(Slice slice, bool selected, bool focussed, bool voted)
    {
        Color col = GetColor(slice, selected, focussed, voted);
        // Unselected players are made fully transparent, whatever alpha GetColor worked out.
        if (!selected)
        {
            col = Color.clear;
        }

        targetMat.SetColor(matProperties[slice.player], col);
    }

    protected override Slice CreateSlice(int player, float angle, float size)
    {
        // Only colour and player are filled in; with no transform or image, the base Init skips
        // destroying anything for these slices.
        Slice slice = new Slice();
        Color col = isCoin ? ( perPlayer ? Globals.instance.playerColours[PlayerObj.IndexToNumber(player)] : Color.white) : (perPlayer ? Globals.instance.playerColours[player] : Color.white);
        slice.color = col;
        slice.player = player;

        return slice;
    }

    protected override void SetPlayerCount(int count)
    {
        targetMat.SetInt("_Players", count);
    }

    protected override void Update()
    {
        base.Update();

    }
}
