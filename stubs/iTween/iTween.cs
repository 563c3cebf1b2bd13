// Stand-in for the iTween tweening library: ValueTo tweens a Vector2 over "time", sending "onupdate" to
// "onupdatetarget" each frame; Stop ends the tweens of one object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens move linearly and only from, to, time, onupdate and onupdatetarget are read, unlike
/// iTween, which eases by default and honours delay, easetype and oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
    private static readonly List<iTween> running = new List<iTween>();

    private Vector2 from;
    private Vector2 to;
    private float time;
    private float elapsed;
    private GameObject updateTarget;
    private string updateMethod;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = (Vector2)args["from"];
        tween.to = (Vector2)args["to"];
        tween.time = (float)args["time"];
        tween.updateTarget = (GameObject)args["onupdatetarget"];
        tween.updateMethod = (string)args["onupdate"];
        running.Add(tween);
    }

    public static void Stop(GameObject target)
    {
        running.RemoveAll(tween => tween.gameObject == target);
    }

    void Update()
    {
        if (!running.Contains(this))
            return;
        elapsed += Time.deltaTime;
        float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        updateTarget.SendMessage(updateMethod, new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t));
        if (t >= 1f)
            running.Remove(this);
    }
}
