// Replaces UFPS's vp_Timer (In, Handle, Cancel) and vp_TimeUtility (TimeToUnits), on the engine's time.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
    public delegate void Callback();

    private static vp_Timer _instance;

    private readonly List<Handle> _scheduled = new List<Handle>();

    // A handle holds one scheduled call; scheduling on it again replaces the earlier one.
    public static void In(float delay, Callback callback, Handle timerHandle)
    {
        if (!_instance)
        {
            GameObject go = new GameObject("Timers");
            _instance = go.AddComponent<vp_Timer>();
            DontDestroyOnLoad(go);
        }
        // A null handle throws here, while UFPS makes a new handle when none is given.
        timerHandle.Cancel();
        timerHandle.Call = callback;
        timerHandle.Due = Time.time + delay;
        _instance._scheduled.Add(timerHandle);
    }

    private void Update()
    {
        foreach (Handle handle in _scheduled.ToArray())
        {
            if (Time.time >= handle.Due && _scheduled.Remove(handle))
            {
                handle.Call();
            }
        }
    }

    public class Handle
    {
        internal Callback Call;
        internal float Due;

        public void Cancel()
        {
            if (_instance)
            {
                _instance._scheduled.Remove(this);
            }
        }
    }
}

public static class vp_TimeUtility
{
    public struct Units
    {
        public int hours;
        public int minutes;
        public int seconds;
    }

    public static Units TimeToUnits(float seconds)
    {
        int total = (int)seconds;
        Units units;
        units.hours = total / 3600;
        units.minutes = total / 60 % 60;
        units.seconds = total % 60;
        return units;
    }
}
