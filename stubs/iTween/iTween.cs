// Stand-in for iTween: MoveTo ("position"), MoveBy ("x", "y", "z", along the object's own axes) and
// ScaleTo ("scale") add an iTween component to the target that moves or scales it over "time" seconds
// (after "delay"), eased by "easetype", in local space with "islocal", looping with "looptype". At
// its start it sends "onstart", at its end "oncomplete" (to the "...target" object, default the target
// itself, with the "...params" value) through SendMessage with DontRequireReceiver, so a missing
// method goes unnoticed. Unknown keys are ignored, as iTween ignores them.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutExpo, linear }
    public enum LoopType { none, loop }

    string type;
    string method;
    Hashtable tweenArguments;
    float time = 1f;
    float delay = 0f;
    EaseType easeType = EaseType.easeOutExpo;
    LoopType loopType = LoopType.none;
    bool isLocal = false;
    bool isRunning;
    bool loop;
    float runningTime;
    float percentage;
    Vector3[] vector3s;

    /// <summary>Pairs of key and value into a table.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashTable = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2) hashTable.Add(args[i], args[i + 1]);
        return hashTable;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        args = CleanArgs(args);
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.method = method;
        tween.tweenArguments = args;
        if (args.Contains("time")) tween.time = (float)args["time"];
        if (args.Contains("delay")) tween.delay = (float)args["delay"];
        if (args.Contains("easetype")) tween.easeType = (EaseType)args["easetype"];
        if (args.Contains("looptype")) tween.loopType = (LoopType)args["looptype"];
        if (args.Contains("islocal")) tween.isLocal = (bool)args["islocal"];
    }

    /// <summary>As iTween: whole and double numbers become floats, keys lower case.</summary>
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int i) value = (float)i;
            else if (value is double d) value = (float)d;
            clean[item.Key.ToString().ToLower()] = value;
        }
        return clean;
    }

    IEnumerator Start()
    {
        if (delay > 0) yield return new WaitForSeconds(delay);
        TweenStart();
    }

    void TweenStart()
    {
        CallBack("onstart");
        if (!loop)
        {
            ConflictCheck();
            GenerateTargets();
        }
        isRunning = true;
    }

    /// <summary>A running tween of the same kind on the object gives way to this one.</summary>
    void ConflictCheck()
    {
        foreach (iTween item in GetComponents<iTween>())
            if (item != this && item.isRunning && item.type == type && item.method == method) item.Dispose();
    }

    void GenerateTargets()
    {
        vector3s = new Vector3[4];
        if (type == "scale")
        {
            vector3s[0] = transform.localScale;
            vector3s[1] = (Vector3)tweenArguments["scale"];
        }
        else if (method == "to")
        {
            vector3s[0] = isLocal ? transform.localPosition : transform.position;
            vector3s[1] = (Vector3)tweenArguments["position"];
        }
        else
        {
            // by: the "x", "y", "z" amounts over the start position
            vector3s[0] = vector3s[1] = vector3s[3] = transform.position;
            if (tweenArguments.Contains("x")) vector3s[1].x += (float)tweenArguments["x"];
            if (tweenArguments.Contains("y")) vector3s[1].y += (float)tweenArguments["y"];
            if (tweenArguments.Contains("z")) vector3s[1].z += (float)tweenArguments["z"];
        }
    }

    void Update()
    {
        if (!isRunning) return;
        if (percentage < 1f)
        {
            Apply();
            runningTime += Time.deltaTime;
            percentage = runningTime / time;
        }
        else TweenComplete();
    }

    void Apply()
    {
        Vector3 v = new Vector3(Ease(vector3s[0].x, vector3s[1].x, percentage),
                                Ease(vector3s[0].y, vector3s[1].y, percentage),
                                Ease(vector3s[0].z, vector3s[1].z, percentage));
        if (type == "scale") transform.localScale = v;
        else if (method == "to")
        {
            if (isLocal) transform.localPosition = v;
            else transform.position = v;
        }
        else
        {
            Vector3 step = v - vector3s[3];
            transform.Translate(step.x, step.y, step.z);
            vector3s[3] = v;
        }
    }

    float Ease(float start, float end, float value)
    {
        if (easeType == EaseType.linear) return Mathf.Lerp(start, end, value);
        end -= start;
        return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
    }

    void TweenComplete()
    {
        isRunning = false;
        percentage = percentage > 0.5f ? 1f : 0f;
        Apply();
        if (loopType == LoopType.none) Dispose();
        else TweenLoop();
        CallBack("oncomplete");
    }

    void TweenLoop()
    {
        percentage = 0;
        runningTime = 0;
        Apply();
        StartCoroutine(TweenRestart());
    }

    IEnumerator TweenRestart()
    {
        if (delay > 0) yield return new WaitForSeconds(delay);
        loop = true;
        TweenStart();
    }

    void CallBack(string callbackType)
    {
        if (!tweenArguments.Contains(callbackType)) return;
        GameObject target = tweenArguments.Contains(callbackType + "target") ? (GameObject)tweenArguments[callbackType + "target"] : gameObject;
        if (tweenArguments[callbackType] is string name)
        {
            target.SendMessage(name, tweenArguments[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogError("iTween Error: Callback method references must be passed as a String!");
            Destroy(this);
        }
    }

    void Dispose()
    {
        isRunning = false;
        Destroy(this);
    }
}
