/*
 * Shows a modal text entry dialog and reports the result to a callback once. Open fills in and
 * selects the field, then starts a coroutine that checks each frame for Submit or Cancel, coming
 * from buttons or from the menu Select and Back actions. The result is passed to the callback
 * before the dialog closes. Text that matches an entry in the disallowed list is not accepted, and
 * the dialog stays open. IsOpen reports the state seen in the last Update rather than the live
 * flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PCInputDialog : UnitySingleton<PCInputDialog>
{
    public Text title;
    public InputField text;
    public delegate void GotInput(string txt, bool cancelled);

    bool open;
    bool gottenInput = false;
    bool cancel;
    public Button cancelButton;
    public Canvas nameCanvas;

    void Start()
    {
        Close();
    }

    /// <summary>
    /// A call made while the dialog is already open is ignored, so only one coroutine and one
    /// callback are active at a time.
    /// </summary>
    public void Open(GotInput callback, string defaultText = "", string title = "Title", uint maxLength = 256, bool allowCancel = true, string[] notAllowedInputs = null)
    {
        if (open)
        {
            return;
        }

        Open();
        text.text = defaultText;
        (text.placeholder as Text).text = defaultText;
        // The uint limit is cast to int; the default allows 256 characters.
        text.characterLimit = (int)maxLength;
        text.ActivateInputField();
        text.Select();
        //select: all
        text.selectionAnchorPosition = 0;
        text.selectionFocusPosition = text.text.Length;
        this.title.text = title;
        // Disabling the cancel button also stops the Back action from cancelling, because the
        // coroutine checks this flag.
        cancelButton.enabled = allowCancel;

        StartCoroutine(WaitForInput(callback, notAllowedInputs));
    }

    bool wasOpenThisFrame;
    /// <summary>
    /// Returns the value sampled in Update, so a dialog opened or closed earlier in the same frame
    /// shows up on the next frame.
    /// </summary>
    public bool IsOpen()
    {
        return wasOpenThisFrame;
    }

    void Update()
    {
        wasOpenThisFrame = open;
    }


    void Open()
    {
        Debug.Log("open input");
        nameCanvas.enabled = true;
        open = true;
        gottenInput = false;
        cancel = false;
    }

    public void Close()
    {
        nameCanvas.enabled = false;
        open = false;
        gottenInput = false;
        cancel = false;
    }

    IEnumerator WaitForInput(GotInput callback, string[] notAllowedInputs = null)
    {
        cancel = false;
        gottenInput = false;
        for (int i = 0; true; i++)
        {
            // Select and Back are not read during the first six frames, so a press still reported
            // in the opening frames cannot submit or cancel at once.
            if (i > 5)
            {
                if (Platform.MenuActionSet.Select.WasPressed)
                {
                    Submit();
                }
                else if (cancelButton.enabled && Platform.MenuActionSet.Back.WasPressed)
                {
                    Cancel();
                }
            }


            // Cancel is checked before submit, so if both happen in the same frame the callback
            // gets cancelled as true.
            if (cancel)
            {
                if (callback != null)
                {
                    callback(text.text, true);
                }
                Close();
                yield break;
            }

            // gottenInput stays true after a rejected value, so the text is checked again every
            // frame and is accepted as soon as it no longer matches a disallowed entry.
            if (gottenInput)
            {
                Debug.Log("gotten Input");
                bool isNotInputNotAllowed = false;
                if (notAllowedInputs != null)
                {
                    for(int j = 0; j < notAllowedInputs.Length; j++)
                    {
                        if(text.text == notAllowedInputs[j])
                        {
                            isNotInputNotAllowed = true;
                        }
                    }
                }
                if (!isNotInputNotAllowed)
                {
                    Debug.Log("gotten VALID Input");
                    if (callback != null)
                    {
                        callback(text.text, false);
                    }
                    Close();
                    yield break;
                }
            }
            
            yield return new WaitForEndOfFrame();
        }
    }

    public void Submit()
    {
        gottenInput = true;
    }

    public void Cancel()
    {
        cancel = true;
    }
}
