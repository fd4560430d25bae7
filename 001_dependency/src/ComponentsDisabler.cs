using System.Collections.Generic;
using UnityEngine;

public class ComponentsDisabler : MonoBehaviour
{
    public List<ToDisableComponents> components = new List<ToDisableComponents>(); 
    
    /// <summary>
    /// int.MinValue marks that no event has been processed yet, so the next DisableAll always runs.
    /// </summary>
    private int lastProcessed = int.MinValue;
    private int rollbackId = -1;
    
    private void Start()
    {
        
    }

    private void Update()
    {
    
    }

    public void Add(ToDisableComponents container)
    {
        if (!components.Contains(container))
        {
            lastProcessed = int.MinValue;
            components.Add(container);
        }
    }
    
    /// <summary>
    /// Disables components in every container once per event id, and can tag the change with a
    /// rollback id so it can be undone. A repeat of the last event id returns -1 and does nothing
    /// unless force is set. Add and Rollback reset lastProcessed, so a following DisableAll runs
    /// again even for the same id.
    /// </summary>
    public int DisableAll(int eventId, bool force = false, bool createDump = false)
    {
        if (!force && lastProcessed == eventId)
            return -1;

        // Rollback ids count up from 0, and -1 means no dump was made; Rollback ignores -1.
        int rid = createDump ? ++rollbackId : -1;
        
        lastProcessed = eventId;
        foreach (var container in components)
        {
            container.DisableComponents(eventId, rid);
        }
        return rid;
    }

    public void Rollback(int rid)
    {
        if (rid == -1)
            return;

        foreach (var container in components)
        {
            container.Rollback(rid);
        }
        lastProcessed = int.MinValue;
    }
}
