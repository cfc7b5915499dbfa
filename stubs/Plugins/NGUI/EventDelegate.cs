// Replaces NGUI's EventDelegate: callbacks kept in a list and run together.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    private EventDelegate(Callback callback)
    {
        _callback = callback;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        // NGUI returns the existing equal entry when the callback is already listed; this stub
        // always appends a duplicate.
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    internal static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del._callback();
        }
    }
}
