// Stands in for the iTween animation library: a small replacement for it, written from the game's calls.
// Each call adds one iTween component to the target. It waits "delay", then runs over "time" (default
// 1 s) on scaled time, from where the object is when the delay ends. Easetypes and unknown keys are
// ignored: every motion is linear.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    enum Property { Position, Scale, Rotation, Color }

    // To: from the current value to the given one; By: adds the given amount;
    // Shake and Punch: move away by up to the given amount and come back.
    enum Motion { To, By, Shake, Punch }

    static readonly string[] vectorKeys = { "x", "y", "z" };
    static readonly string[] colorKeys = { "r", "g", "b", "a" };

    Property property;
    Motion motion;
    bool isLocal;
    bool loop;
    float time = 1f;
    float delay;
    float clock;
    bool stopped;
    bool[] used = new bool[4];
    float[] values = new float[4];
    float[] start;
    float[] end;
    string onComplete;
    GameObject onCompleteTarget;
    object onCompleteParams;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // Unlike iTween, whose Hash logs an error and returns null for an odd number of arguments,
        // this stub drops the unpaired last argument. It also overwrites a repeated key, where
        // iTween's Hashtable.Add throws.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Position, Motion.To, false, 1f);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Position, Motion.To, true, 1f);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Position, Motion.By, false, 1f);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Scale, Motion.To, false, 1f);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Scale, Motion.To, true, 1f);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Rotation, Motion.To, false, 1f);
    }

    // RotateBy takes its amounts in whole turns, RotateAdd in degrees.
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Rotation, Motion.By, false, 360f);
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Rotation, Motion.By, false, 1f);
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Color, Motion.To, false, 1f);
    }

    public static void ColorFrom(GameObject target, Color color, float time)
    {
        Launch(target, Hash("r", color.r, "g", color.g, "b", color.b, "a", color.a, "time", time), Property.Color, Motion.To, true, 1f);
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Hash("x", amount.x, "y", amount.y, "z", amount.z, "time", time), Property.Position, Motion.Shake, false, 1f);
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Rotation, Motion.Shake, false, 1f);
    }

    public static void PunchRotation(GameObject target, Hashtable args)
    {
        Launch(target, args, Property.Rotation, Motion.Punch, false, 1f);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            // Marked as well as destroyed, so a stopped tween does no more work in this frame.
            tween.stopped = true;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Hashtable args, Property property, Motion motion, bool from, float factor)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.property = property;
        tween.motion = motion;
        string[] keys = property == Property.Color ? colorKeys : vectorKeys;
        for (int i = 0; i < keys.Length; i++)
        {
            if (args.Contains(keys[i]))
            {
                tween.used[i] = true;
                tween.values[i] = Convert.ToSingle(args[keys[i]]) * factor;
            }
        }
        if (args.Contains("time"))
        {
            tween.time = Convert.ToSingle(args["time"]);
        }
        if (args.Contains("delay"))
        {
            tween.delay = Convert.ToSingle(args["delay"]);
        }
        tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
        tween.loop = args.Contains("looptype") && args["looptype"].ToString() == "loop";
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        tween.onCompleteParams = args["oncompleteparams"];
        if (from)
        {
            // The given value is set at once and the tween goes back to where the object was.
            float[] now = tween.Read();
            tween.Write(tween.values);
            for (int i = 0; i < 4; i++)
            {
                tween.values[i] = now[i];
            }
        }
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        clock += Time.deltaTime;
        if (clock < delay)
        {
            return;
        }
        if (start == null)
        {
            Begin();
        }
        float t = time > 0f ? Mathf.Min((clock - delay) / time, 1f) : 1f;
        Apply(t);
        if (t < 1f)
        {
            return;
        }
        if (onComplete != null)
        {
            onCompleteTarget.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
        }
        if (loop && !stopped)
        {
            // Every run waits the delay again and starts from the first run's start.
            clock -= delay + time;
            Write(start);
        }
        else
        {
            stopped = true;
            Destroy(this);
        }
    }

    void Begin()
    {
        start = Read();
        end = (float[])start.Clone();
        for (int i = 0; i < 4; i++)
        {
            if (!used[i])
            {
                continue;
            }
            if (motion == Motion.By)
            {
                end[i] = start[i] + values[i];
            }
            else if (motion == Motion.To)
            {
                // A rotation turns the short way round.
                end[i] = property == Property.Rotation ? start[i] + DeltaAngle(start[i], values[i]) : values[i];
            }
        }
    }

    void Apply(float t)
    {
        float[] v = new float[4];
        for (int i = 0; i < 4; i++)
        {
            if (motion == Motion.Shake)
            {
                v[i] = t < 1f ? start[i] + values[i] * UnityEngine.Random.Range(-1f, 1f) * (1f - t) : start[i];
            }
            else if (motion == Motion.Punch)
            {
                v[i] = start[i] + values[i] * Mathf.Sin(t * 4f * Mathf.PI) * (1f - t);
            }
            else
            {
                v[i] = start[i] + (end[i] - start[i]) * t;
            }
        }
        Write(v);
    }

    static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f)
        {
            d -= 360f;
        }
        else if (d < -180f)
        {
            d += 360f;
        }
        return d;
    }

    float[] Read()
    {
        Vector3 v;
        switch (property)
        {
            case Property.Position:
                v = isLocal ? transform.localPosition : transform.position;
                break;
            case Property.Scale:
                v = transform.localScale;
                break;
            case Property.Rotation:
                v = isLocal ? transform.localEulerAngles : transform.eulerAngles;
                break;
            default:
                Color c = ReadColor();
                return new float[] { c.r, c.g, c.b, c.a };
        }
        return new float[] { v.x, v.y, v.z, 0f };
    }

    // Writes only the axes or channels this tween was given.
    void Write(float[] given)
    {
        float[] v = Read();
        for (int i = 0; i < 4; i++)
        {
            if (used[i])
            {
                v[i] = given[i];
            }
        }
        Vector3 vector = new Vector3(v[0], v[1], v[2]);
        switch (property)
        {
            case Property.Position:
                if (isLocal)
                {
                    transform.localPosition = vector;
                }
                else
                {
                    transform.position = vector;
                }
                break;
            case Property.Scale:
                transform.localScale = vector;
                break;
            case Property.Rotation:
                if (isLocal)
                {
                    transform.localEulerAngles = vector;
                }
                else
                {
                    transform.eulerAngles = vector;
                }
                break;
            default:
                WriteColor(new Color(v[0], v[1], v[2], v[3]));
                break;
        }
    }

    // The colour is the UI Image's on the object, else its SpriteRenderer's.
    Color ReadColor()
    {
        // iTween's ColorTo tints Renderer materials, lights and GUI elements, and by default the
        // object's children too. This stub changes only a UI Image or SpriteRenderer on the object
        // itself. With neither, it reads white and writes nothing.
        Image image = GetComponent<Image>();
        if (image != null)
        {
            return image.color;
        }
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        return sprite != null ? sprite.color : Color.white;
    }

    void WriteColor(Color c)
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.color = c;
            return;
        }
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            sprite.color = c;
        }
    }
}
