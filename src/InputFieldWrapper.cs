using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class InputFieldWrapper : InputField, ISelectHandler
{
    protected override void Awake()
    {
        base.Awake();
        onValueChanged.AddListener(inputEnd);
    }


    public void inputEnd(string value)
    {
        string current = text;
        Regex reg = new Regex(@"\p{Cs}");
        // This reads text, not value. Assigning text can raise onValueChanged again, and that pass
        // finds no surrogates.
        if (reg.IsMatch(current) && current.Length == 3)
        {
            text = null;
        }
        else
        {
            current = Regex.Replace(current, @"\p{Cs}", string.Empty);
            text = current;
        }


    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        StartCoroutine(MoveTextEnd_NextFrame());
    }

    IEnumerator MoveTextEnd_NextFrame()
    {
        // Waits a frame so the caret move comes after the base selection, putting the caret at the
        // end without selecting; a frame also passes while time is scaled to zero.
        yield return null;
        MoveTextEnd(false);
    }
}
