/*
 * Declares attribute types that tag classes and fields for localization. AutoLocalizeAttribute and
 * TermNameAttribute carry variable names as strings, and the rest are bare markers with no data.
 */
using System;
using UnityEngine;

public class AutoLocalizeAttribute : Attribute {
    public string[] variableName;

    /// <summary>
    /// Because of params, any number of names can be listed, and listing none leaves an empty
    /// array.
    /// </summary>
    public AutoLocalizeAttribute(params string[] variableName) {
        this.variableName = variableName;
    }
}

public class RecurseAutoLocalize : Attribute { }

public class AutoLocalizeFromGameObjectName : Attribute { }


public class TermNameAttribute : Attribute {
    public string variableName;

    public TermNameAttribute(string variableName) {
        this.variableName = variableName;
    }
}

public class AutoLocalizeUndoGameModifierDescriptionMistake : Attribute { }
