/*
 * Holds lists of callbacks and runs them from Unity's trigger and collision messages: enter and
 * exit for triggers, and enter and stay for collisions. The optional second callbacks go into
 * separate lists, and a null second callback is simply skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TriggerReaction : MonoBehaviour {

    List<Action<Collider>> reaction = new List<Action<Collider>> ();
    List<Action<Collider>> reactionOnExit = new List<Action<Collider>>();
    List<Action<Collision>> collision = new List<Action<Collision>>();
    List<Action<Collision>> collisionStay = new List<Action<Collision>>();

    public void Add (Action<Collider> reaction, Action<Collider> reactionOnExit = null) {
        this.reaction.Add (reaction);
        if (reactionOnExit!=null)
            this.reactionOnExit.Add(reactionOnExit);
    }

    /// <summary>
    /// List.Remove drops only the first equal delegate, so a callback added twice must be removed
    /// twice.
    /// </summary>
    public void Remove (Action<Collider> reaction, Action<Collider> reactionOnExit = null) {
        this.reaction.Remove (reaction);
        if (reactionOnExit!=null)
            this.reactionOnExit.Remove(reactionOnExit);
    }

    public void Add (Action<Collision> reaction, Action<Collision> reactionOnStay = null) {
        collision.Add (reaction);
        if (reactionOnStay != null)
            collisionStay.Add(reactionOnStay);
    }

    public void Remove (Action<Collision> reaction, Action<Collision> reactionOnStay = null) {
        collision.Remove (reaction);
        if (reactionOnStay != null)
            collisionStay.Remove(reactionOnStay);
    }

    public void ClearReaction() {
        reaction.Clear();
    }

    public void ClearCollision() {
        collision.Clear();
    }

    /// <summary>
    /// Iterates over a copy, so a callback may add or remove trigger reactions while it runs.
    /// </summary>
    void OnTriggerEnter (Collider trigger) {
        foreach (Action<Collider> r in reaction.ToArray()) {
            r.Invoke (trigger);
        }
    }

    void OnTriggerExit(Collider trigger) {
        foreach (Action<Collider> r in reactionOnExit.ToArray()) {
            r.Invoke (trigger);
        }
    }

    void OnCollisionEnter (Collision info) {
        // These lists are enumerated directly, so a collision callback must not add or remove
        // collision reactions; List throws when it is changed during enumeration.
        foreach (Action<Collision> c in collision) {
            c.Invoke (info);
        }
    }

    void OnCollisionStay (Collision info) {
        foreach (Action<Collision> c in collisionStay) {
            c.Invoke (info);
        }
    }
}
