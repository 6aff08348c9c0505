// Stand-in for NGUI's EventDelegate: a callback held in a list such as UIButton.onClick or
// UITweener.onFinished. Execute(list) runs such a list; tests click a button that way.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    // Makes the list hold just this callback.
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate { callback = callback };
        list.Clear();
        list.Add(del);
        return del;
    }

    // Runs each callback of the list (a copy of it, so a callback may change the list).
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
            if (del != null) del.Execute();
    }

    public void Execute()
    {
        if (callback != null) callback();
    }
}
