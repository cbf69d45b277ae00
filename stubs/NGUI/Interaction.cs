// Stand-in for NGUI's event delegates, button, input field and toggle.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private Callback _callback;

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate item = new EventDelegate { _callback = callback };
        list.Add(item);
        return item;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate item in list.ToArray())
        {
            item._callback();
        }
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>The host's click.</summary>
    public void OnClick()
    {
        // Unlike NGUI's button, there is no enabled check and no guard against a click raised from
        // inside another button's handler.
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public string value = string.Empty;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public void Submit()
    {
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public bool value;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Notifies only on a change, and never from inside another toggle's notification.</summary>
    public void Set(bool state, bool notify)
    {
        if (value == state)
        {
            return;
        }
        value = state;
        if (notify && ReferenceEquals(current, null))
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    /// <summary>The host's click.</summary>
    public void OnClick()
    {
        Set(!value, true);
    }
}
