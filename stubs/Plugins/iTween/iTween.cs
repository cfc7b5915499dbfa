// Replaces iTween: ScaleTo, MoveTo, MoveFrom and RotateAdd driven by a Hashtable of arguments.
using System;
using System.Collections;
using UnityEngine;

// One tween: it waits out "delay", eases its value over "time", then sends "oncomplete".
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only eight of iTween's ease types exist here.
    /// </summary>
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeOutCubic,
        easeOutExpo,
        linear,
        easeInBack,
        easeOutBack
    }

    private enum Kind
    {
        Scale,
        Move,
        MoveFrom,
        Rotate
    }

    private Kind _kind;
    private Hashtable _args;
    private float _elapsed;
    private bool _started;
    private Vector3 _from;
    private Vector3 _to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd trailing argument is dropped silently; iTween logs an error and returns null for
        // an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveFrom);
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        // Keys match regardless of case.
        tween._args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
    }

    private float Number(string key, float fallback)
    {
        return _args.Contains(key) ? Convert.ToSingle(_args[key]) : fallback;
    }

    private bool IsLocal
    {
        get { return _args.Contains("islocal") && (bool)_args["islocal"]; }
    }

    private Vector3 Position
    {
        get { return IsLocal ? transform.localPosition : transform.position; }
        set
        {
            if (IsLocal)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    private void Begin()
    {
        // A newer tween of the same kind takes over from an older one on the object.
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other._started && other._kind == _kind && other.enabled)
            {
                other.enabled = false;
                Destroy(other);
            }
        }
        _started = true;
        switch (_kind)
        {
            case Kind.Scale:
                _from = transform.localScale;
                _to = (Vector3)_args["scale"];
                break;
            case Kind.Move:
                _from = Position;
                // Only the position key is read, so a missing key throws; iTween also accepts
                // separate x, y and z values.
                _to = (Vector3)_args["position"];
                break;
            case Kind.MoveFrom:
                _to = Position;
                _from = (Vector3)_args["position"];
                break;
            case Kind.Rotate:
                Vector3 amount = _args.Contains("amount") ? (Vector3)_args["amount"] : new Vector3(Number("x", 0), Number("y", 0), Number("z", 0));
                _from = transform.localEulerAngles;
                _to = _from + amount;
                break;
        }
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float delay = Number("delay", 0);
        if (_elapsed < delay)
        {
            return;
        }
        if (!_started)
        {
            Begin();
        }
        // iTween's speed key is ignored here, so the duration comes only from time.
        float time = Number("time", 1f);
        float t = time > 0 ? Mathf.Clamp01((_elapsed - delay) / time) : 1f;
        EaseType ease = _args.Contains("easetype") ? (EaseType)_args["easetype"] : EaseType.easeOutExpo;
        Vector3 value = _from + (_to - _from) * Ease(ease, t);
        switch (_kind)
        {
            case Kind.Scale:
                transform.localScale = value;
                break;
            case Kind.Rotate:
                transform.localEulerAngles = value;
                break;
            default:
                Position = value;
                break;
        }
        // Looping is not supported: the looptype key is ignored, and the tween always ends here.
        if (t >= 1f)
        {
            enabled = false;
            Destroy(this);
            Complete();
        }
    }

    private void Complete()
    {
        // Only oncomplete is sent; iTween's onstart and onupdate keys are ignored.
        string method = _args["oncomplete"] as string;
        if (method == null)
        {
            return;
        }
        GameObject target = _args.Contains("oncompletetarget") ? (GameObject)_args["oncompletetarget"] : gameObject;
        target.SendMessage(method, _args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }

    private static float Ease(EaseType ease, float t)
    {
        const float s = 1.70158f;
        switch (ease)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return t * (2 - t);
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case EaseType.easeOutCubic:
                return 1 - (1 - t) * (1 - t) * (1 - t);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1 - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInBack:
                return t * t * ((s + 1) * t - s);
            case EaseType.easeOutBack:
                float u = t - 1;
                return u * u * ((s + 1) * u + s) + 1;
            default:
                return t;
        }
    }
}
