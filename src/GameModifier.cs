/*
 * GameModifierInfo holds a modifier's display data and flags, and GameModifier is one selectable
 * option inside a GameModifierRow. Its id is the localized term in info.name, which is also
 * returned as Name, as the local identifier and as the single entry from GetStrings. Locked,
 * Hidden, IsSelectedModifier and IsDefault read row state or global flags, and the empty virtual
 * hooks let subclasses react to match, round and menu events.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameModifierInfo {
    public LocalizedTerm name;
    public string name_Loc { get { return name; } }
    public Sprite icon;
    public bool isDefault;
    public bool excludeFromRandom;
    public bool lockedInDemo;
    public bool hidden;
    [RecurseAutoLocalize]
    public ModifierVideoAndImage.Data info;
}


[TermName("Name")]
public class GameModifier : MonoBehaviour, Localizable {
    public bool includeInCompanionApp = true;
    public string[] alternativeNames;
    [RecurseAutoLocalize]
    public GameModifierInfo info;
    [HideInInspector]
    public GameModifierRow row;

    public string GetCustomLocalIdentifier() {
        return id;
    }

    //Name is the id!
    public string id {
        get { return info != null ? info.name : string.Empty; }
    }

    public string Name
    {
        get
        {
            return id;
        }
    }

    public bool Locked
    {
        get
        {
            return (info.lockedInDemo && Globals.isFullVersion == false);
        }
    }

    public bool Hidden
    {
        get
        {
            return (info.hidden && Globals.showHiddenModifiers == false);
        }
    }

    /// <summary>
    /// Compares this modifier with the row's selection for slot index, which defaults to slot 0.
    /// </summary>
    public bool IsSelectedModifier(int index = 0)
    {
        return row.selected[index] == this;
    }
    public bool IsDefault
    {
        get
        {
            return row.defaultModifier == this;
        }
    }

    /// <summary>
    /// The hooks do nothing here; player defaults to null, and each subclass decides what that
    /// means.
    /// </summary>
    public virtual void OnMatchStart(PlayerObj player = null)
    {

    }

    public virtual void OnRoundStart(PlayerObj player = null)
    {

    }

    public virtual void OnRoundEnd(PlayerObj player = null)
    {

    }

    public virtual void OnMatchEnd(PlayerObj player = null)
    {

    }

    public virtual void OnReturnToMainMenu(PlayerObj player = null)
    {
        
    }

    public virtual void OnChangeMidRound(PlayerObj player = null)
    {

    }


    public List<string> GetStrings() {
		List<string> list = new List<string> ();
		list.Add (Name);
		return list;
	}
}
