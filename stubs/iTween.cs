// A small replacement for iTween, the tweening library, which no registry serves: own code written
// from TextMeshProHelper's calls (ValueTo, ScaleTo, MoveTo, Stop, Hash), not iTween's. Each tween
// is a component on its GameObject, so it advances on the engine's frames only while that object
// is active.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeInExpo,
        easeOutElastic
    }

    enum Kind
    {
        Value,
        Scale,
        Move
    }

    Hashtable args;
    Kind kind;
    float elapsed;
    bool running, local;
    float from, to;
    Vector3 start, end;

    /// <summary>The argument table; its keys are read whatever their case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves a number from "from" to "to", handing each frame's value to "onupdate".</summary>
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);

    /// <summary>Scales localScale to "x" and "y".</summary>
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);

    /// <summary>Moves to "position", the local one when "islocal" is true.</summary>
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);

    /// <summary>Stops every tween running on the object.</summary>
    public static void Stop(GameObject target)
    {
        iTween tween;
        while ((tween = target.GetComponent<iTween>()) != null)
        {
            DestroyImmediate(tween);
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.kind = kind;
    }

    float Number(string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;

    void Update()
    {
        elapsed += Time.deltaTime;
        float delay = Number("delay", 0f);
        if (elapsed + 1e-4f < delay)
        {
            return;
        }
        if (!running)
        {
            running = true;
            Begin();
            Call("onstart", null);
        }
        float time = Number("time", 1f);
        float t = time <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / time + 1e-4f);
        float eased = Ease(args["easetype"] is EaseType ease ? ease : EaseType.linear, t);
        if (kind == Kind.Value)
        {
            float value = from + (to - from) * eased;
            Call("onupdate", value);
        }
        else
        {
            Vector3 now = new Vector3(start.x + (end.x - start.x) * eased, start.y + (end.y - start.y) * eased, start.z + (end.z - start.z) * eased);
            if (kind == Kind.Scale)
            {
                transform.localScale = now;
            }
            else if (local)
            {
                transform.localPosition = now;
            }
            else
            {
                transform.position = now;
            }
        }
        if (t >= 1f)
        {
            DestroyImmediate(this);
            Call("oncomplete", null);
        }
    }

    void Begin()
    {
        if (kind == Kind.Value)
        {
            // Numeric ends are turned into floats, so "onupdate" always receives a float.
            from = Convert.ToSingle(args["from"]);
            to = Convert.ToSingle(args["to"]);
        }
        else if (kind == Kind.Scale)
        {
            start = transform.localScale;
            end = new Vector3(Number("x", start.x), Number("y", start.y), Number("z", start.z));
        }
        else
        {
            local = args["islocal"] is true;
            start = local ? transform.localPosition : transform.position;
            end = (Vector3)args["position"];
        }
    }

    /// <summary>An Action&lt;object&gt;, or a method name sent to the "...target" object.</summary>
    void Call(string key, object value)
    {
        if (args[key] is Action<object> action)
        {
            action(value);
        }
        else if (args[key] is string method)
        {
            ((args[key + "target"] as GameObject) ?? gameObject).SendMessage(method, value);
        }
    }

    static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeOutQuad:
                return t * (2f - t);
            case EaseType.easeInExpo:
                return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
            case EaseType.easeOutElastic:
                return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
            default:
                return t;
        }
    }
}
