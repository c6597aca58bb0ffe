/*
 * Runs actions after a delay, on the first Update at or after their time. An action whose owner
 * has been destroyed is dropped without running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class Scheduler : SingletonMonoBehaviour<Scheduler>
{
    private class ScheduledCall
    {
        public Object owner;
        public Action action;
        public float due;
    }

    private List<ScheduledCall> calls = new List<ScheduledCall>();

    public void CallMethodWithDelay(Object owner, Action action, float delay)
    {
        ScheduledCall call = new ScheduledCall();
        call.owner = owner;
        call.action = action;
        call.due = Time.time + delay;
        calls.Add(call);
    }

    private void Update()
    {
        // Work on a copy, so actions may schedule new calls; those wait for a later Update.
        List<ScheduledCall> current = new List<ScheduledCall>(calls);
        foreach (ScheduledCall call in current)
        {
            if (call.owner == null)
            {
                calls.Remove(call);
            }
            else if (Time.time >= call.due)
            {
                calls.Remove(call);
                call.action();
            }
        }
    }
}
