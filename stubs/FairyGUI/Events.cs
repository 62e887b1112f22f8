// Stand-in for FairyGUI (UI library): events — EventListener, EventContext, InputEvent and the callback delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    public class InputEvent
    {
        public float x { get; internal set; }
        public float y { get; internal set; }
        public KeyCode keyCode { get; internal set; }
    }

    public class EventContext
    {
        bool prevented;

        public object sender { get; internal set; }
        public object data;
        public InputEvent inputEvent { get; internal set; }

        // The display object the event started on.
        public object initiator => sender is GObject g ? g.displayObject : sender;

        public void PreventDefault() { prevented = true; }
        public bool isDefaultPrevented => prevented;
    }

    public class EventListener
    {
        readonly object owner;
        readonly List<Delegate> callbacks = new List<Delegate>();

        internal EventListener(object owner)
        {
            this.owner = owner;
        }

        internal bool isEmpty => callbacks.Count == 0;

        public void Add(EventCallback0 callback) { Put(callback); }
        public void Add(EventCallback1 callback) { Put(callback); }
        public void Remove(EventCallback0 callback) { callbacks.Remove(callback); }
        public void Remove(EventCallback1 callback) { callbacks.Remove(callback); }

        public void Set(EventCallback0 callback)
        {
            callbacks.Clear();
            Put(callback);
        }

        public void Set(EventCallback1 callback)
        {
            callbacks.Clear();
            Put(callback);
        }

        void Put(Delegate callback)
        {
            if (callback == null) return;
            callbacks.Remove(callback);
            callbacks.Add(callback);
        }

        // Calls every callback in order; true when one of them prevented the default action.
        public bool Call(object data = null) => Call(data, Stage.inst.lastInput);

        internal bool Call(object data, InputEvent input)
        {
            if (callbacks.Count == 0) return false;
            var context = new EventContext { sender = owner, data = data, inputEvent = input };
            // Callbacks run in the order they were added, whatever their kind, whereas FairyGUI
            // runs every one-argument callback before the no-argument ones.
            foreach (var cb in callbacks.ToArray())
            {
                if (cb is EventCallback1 c1) c1(context);
                else ((EventCallback0)cb)();
            }
            return context.isDefaultPrevented;
        }
    }
}
