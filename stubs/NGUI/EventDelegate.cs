// Stand-in for NGUI's EventDelegate: a callback, or a method named on a target, run by Execute.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;
    readonly MonoBehaviour target;
    readonly string methodName;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool isValid
    {
        get
        {
            if (callback != null)
                return !(callback.Target is Object o) || o;
            return target && !string.IsNullOrEmpty(methodName);
        }
    }

    public bool Execute()
    {
        if (!isValid)
            return false;
        if (callback != null)
            callback();
        else
        {
            // Only a parameterless method is found, searched from the target's own type up its
            // base types and invoked by reflection on each call; NGUI's EventDelegate also handles
            // methods with parameters.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(target, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    break;
                }
            }
        }
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (var del in list.ToArray())
        {
            if (del != null)
                del.Execute();
        }
    }
}
