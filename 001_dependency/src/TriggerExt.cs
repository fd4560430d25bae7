/*
 * Extension methods that attach trigger and collision callbacks to a component's object through a
 * TriggerReaction, which is created on setup if missing. Removing or clearing does nothing when
 * the component, its object or its TriggerReaction is absent.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class TriggerExt {

    public static void SetupTriggerReaction(this Component obj, Action<Collider> reactionIn, Action<Collider> reactionOut = null) {
        TriggerReaction tr = obj.GetOrCreate<TriggerReaction>();
        tr.Add(reactionIn, reactionOut);
    }

    public static void UnsetupTriggerReaction(this Component obj, Action<Collider> reactionIn, Action<Collider> reactionOut = null) {
        if (obj == null || obj.gameObject == null)
            return;
        var tr = obj.gameObject.GetComponent<TriggerReaction>();
        if (tr != null)
            tr.Remove(reactionIn, reactionOut);
    }

    /// <summary>
    /// Clears only the enter-trigger callbacks; exit callbacks and collision callbacks are kept.
    /// </summary>
    public static void ClearTriggerReaction(this Component obj) {
        if (obj == null || obj.gameObject == null)
            return;
        var tr = obj.gameObject.GetComponent<TriggerReaction>();
        if (tr != null)
            tr.ClearReaction();
    }

    /// <summary>
    /// Unlike the trigger overloads, where the second callback fires on exit, here the second
    /// callback runs on every physics step while contact lasts.
    /// </summary>
    public static void SetupCollisionReaction(this Component obj, Action<Collision> reactionIn, Action<Collision> reactionStay = null) {
        TriggerReaction tr = obj.GetOrCreate<TriggerReaction>();
        tr.Add(reactionIn, reactionStay);
    }

    public static void UnsetupCollisionReaction(this Component obj, Action<Collision> reactionIn, Action<Collision> reactionStay = null) {
        if (obj == null || obj.gameObject == null)
            return;
        var tr = obj.gameObject.GetComponent<TriggerReaction>();
        if (tr != null)
            tr.Remove(reactionIn, reactionStay);
    }
}
