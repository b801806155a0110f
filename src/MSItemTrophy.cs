/*
 * Displays one trophy as an entry in a scrolling list: SetTrophy stores the trophy id and player,
 * fills the title, the description and an optional progress bar, then loads the trophy's PNG from
 * disk into the image. Locked and the progress value both come from the player's
 * trophyTrackingStats, so the player passed to SetTrophy must be set before Locked is meaningful.
 * Both information strings are empty.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MSItemTrophy : ManyScreenItem
{
    public RawImage trophyImage;
    public Text titleText;
    public Text description;
    public Image progress;

    PlayerObj player;
    Constants.Trophies trophyID;

    /// <summary>
    /// Locked stays true until SetTrophy supplies a player, and afterwards is true while the trophy
    /// is not yet awarded to that player.
    /// </summary>
    public override bool Locked
    {
        get
        {
            if (player == null)
                return true;

            return !player.trophyTrackingStats.GetTrophyAwarded(trophyID, player);
        }
    }

    public void SetTrophy(Constants.Trophies trophyID, TrophyDetail trophy, PlayerObj player)
    {
        this.trophyID = trophyID;

        this.player = player;

        titleText.text = trophy.name;
        description.text = trophy.description;

        // A requiredValue of -1 means the trophy has no progress bar; otherwise the fill is the
        // progress over the requirement, e.g. 3 of 12 gives 0.25.
        if(trophy.requiredValue != -1)
        {
            progress.enabled = true;
            progress.fillAmount = (float)player.trophyTrackingStats.GetTrophyProgress(trophyID,player) / (float)trophy.requiredValue;
        }
        else
        {
            progress.enabled = false;
        }
        
        // The Trophies folder stands two levels above StreamingAssets, with the id padded to three
        // digits, e.g. 7 becomes TROP007.PNG.
        string path = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Application.streamingAssetsPath)), "Trophies", "TROP" + ((int)trophyID).ToString("D3") + ".PNG");

        Debug.Log(path);

        // The file is read synchronously, and File.ReadAllBytes throws if the PNG is absent.
        byte[] dataBytes = File.ReadAllBytes(path);

        // Create a texture in RGBA32 format
        Texture2D t = new Texture2D(150, 150);
        // LoadImage resizes the texture to the decoded image, so the 150 by 150 size only matters
        // if decoding fails.
        t.LoadImage(dataBytes);
        trophyImage.texture = t;

    }

    public override string GetInformationTitle()
    {
        return string.Empty;
    }

    public override string GetInformationBody()
    {
        return string.Empty;
    }
}
