// Stand-in for the DOTSEvents_SameFrame helper: events triggered in a ForEach reach CaptureEvents' callback in the same frame.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Entities;
using Unity.Jobs;

public class DOTSEvents_SameFrame<T> where T : struct
{
    /// <summary>Collects the events of one frame; copies of the trigger share the list.</summary>
    public struct EventTrigger
    {
        internal List<(int key, int order, T ev)> events;
        public void TriggerEvent(int sortKey, T ev)
        {
            lock (events) events.Add((sortKey, events.Count, ev));
        }
    }

    readonly World world;
    public DOTSEvents_SameFrame(World world, object systemGroup = null) { this.world = world; }

    public EventTrigger GetEventTrigger() => new EventTrigger { events = new List<(int, int, T)>() };

    /// <summary>Calls the action for every event of the trigger, in sort-key order, then clears it.</summary>
    public void CaptureEvents(EventTrigger trigger, JobHandle dependency, Action<T> action)
    {
        var list = trigger.events.OrderBy(e => e.key).ThenBy(e => e.order).Select(e => e.ev).ToList();
        trigger.events.Clear();
        foreach (var ev in list) action(ev);
    }
}
