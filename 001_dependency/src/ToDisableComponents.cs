/*
 * Disables groups of UI toggles, box colliders with their Animators, and colliders on request, and
 * can re-enable exactly what one call turned off. It registers with the nearest ComponentsDisabler
 * on itself or a parent, in Awake or in Start depending on onStart. DisableComponents acts on
 * every container whose groupId equals eventId. Given a non-negative rollBackId, it records what
 * was enabled beforehand, and Rollback(id) restores that record once and then forgets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ToDisableComponents : MonoBehaviour
{
    [Serializable]
    public class Container
    {
        public int groupId;
        public List<UIToggle> toggles = new List<UIToggle>();
        public List<BoxCollider> uiColliders = new List<BoxCollider>();
        public List<Collider> colliders = new List<Collider>();
    }

    public List<Container> containers;

    public bool onStart = true;

    private Dictionary<int, Container> rollbacks = new Dictionary<int, Container>();

    private void Awake()
    {
        if (!onStart)
            Register();
    }

    private void Register()
    {
        // Walks from this transform up through its parents; only the first ComponentsDisabler
        // found receives Add(this).
        for (var t = transform; t; t = t.parent)
        {
            var s = t.GetComponent<ComponentsDisabler>();
            if (s)
            {
                s.Add(this);
                break;
            }
        }
    }

    private void Start()
    {
        if (onStart)
            Register();
    }

    private void Update()
    {
    }

    public void DisableComponents(int eventId, int rollBackId = -1)
    {
        var hasRollback = rollBackId >= 0;
        var rc = hasRollback ? new Container() : null;

        // Dictionary.Add throws if this rollBackId is still recorded from an earlier call. The
        // record is stored even when no container matches.
        if (hasRollback)
            rollbacks.Add(rollBackId, rc);

        foreach (var c in containers)
        {
            if (c.groupId != eventId)
                continue;
            foreach (var toggle in c.toggles)
            {
                // Only components that are enabled at this moment are recorded, so Rollback never
                // turns on something that was already off. A component listed twice is recorded
                // once, because it is already disabled the second time.
                if (hasRollback && toggle.enabled)
                    rc.toggles.Add(toggle);
                toggle.enabled = false;
            }
            foreach (var boxCollider in c.uiColliders)
            {
                if (hasRollback && boxCollider.enabled)
                    rc.uiColliders.Add(boxCollider);
                var animator = boxCollider.GetComponent<Animator>();
                if (animator)
                    animator.enabled = false;
                boxCollider.enabled = false;
            }
            foreach (var collider in c.colliders)
            {
                if (hasRollback && collider.enabled)
                    rc.colliders.Add(collider);
                collider.enabled = false;
            }
        }
    }

    public void Rollback(int id)
    {
        Container rc;
        if (!rollbacks.TryGetValue(id, out rc))
            return;

        foreach (var toggle in rc.toggles)
            toggle.enabled = true;
        foreach (var boxCollider in rc.uiColliders)
        {
            // The Animator is re-enabled whether or not it was enabled before DisableComponents
            // ran.
            var animator = boxCollider.GetComponent<Animator>();
            if (animator)
                animator.enabled = true;
            boxCollider.enabled = true;
        }
        foreach (var collider in rc.colliders)
            collider.enabled = true;

        rollbacks.Remove(id);
    }
}
