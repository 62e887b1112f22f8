// Stand-in for FairyGUI (UI library): GComponent (children, controllers, transitions, OnUpdate, ConstructFromXML), Controller, Transition.
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI.Utils;

namespace FairyGUI
{
    public delegate void PlayCompleteCallback();

    public class GComponent : GObject
    {
        internal List<GObject> _children = new List<GObject>();
        internal readonly List<Controller> _controllers = new List<Controller>();
        internal readonly List<Transition> _transitions = new List<Transition>();

        public int numChildren => _children.Count;
        public ScrollPane scrollPane { get; internal set; }
        /// <summary>
        /// Here this is the whole width. FairyGUI gives the scroll pane's view width, or the width
        /// less the left and right margins.
        /// </summary>
        public float viewWidth => width;

        // The package calls this once the children, controllers and transitions exist.
        public virtual void ConstructFromXML(XML xml) { }

        // Called every frame while the component is on the stage and visible.
        protected virtual void OnUpdate() { }

        internal void CallUpdate() { OnUpdate(); }

        // Added on top (or moved there), then ordered by sortingOrder.
        public GObject AddChild(GObject child)
        {
            if (child._parent == this) _children.Remove(child);
            else child.RemoveFromParent();
            child._parent = this;
            _children.Add(child);
            SortChildren();
            return child;
        }

        internal void RemoveChild(GObject child)
        {
            if (child._parent != this) return;
            bool wasOnStage = onStage;
            _children.Remove(child);
            child._parent = null;
            if (wasOnStage) StopTransitions(child);
        }

        // A component leaving the stage stops its transitions without calling their callbacks.
        static void StopTransitions(GObject obj)
        {
            if (!(obj is GComponent c)) return;
            foreach (var t in c._transitions) t.Stop(false, false);
            foreach (var child in c._children.ToArray()) StopTransitions(child);
        }

        internal void SortChildren()
        {
            if (_children.Any(c => c.sortingOrder != 0)) _children = _children.OrderBy(c => c.sortingOrder).ToList();
        }

        public GObject GetChild(string childName) => _children.FirstOrDefault(c => c.name == childName);

        public GObject GetChildAt(int index)
        {
            if (index < 0 || index >= _children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Invalid child index: " + index);
            return _children[index];
        }

        public Controller GetController(string controllerName) => _controllers.FirstOrDefault(c => c.name == controllerName);

        public Transition GetTransition(string transitionName) => _transitions.FirstOrDefault(t => t.name == transitionName);

        public override void Dispose()
        {
            if (isDisposed) return;
            foreach (var t in _transitions) t.Stop(false, false);
            base.Dispose();
            // As in FairyGUI the children stay listed, so late lookups on a disposed component still find them.
            foreach (var child in _children.ToArray())
            {
                child._parent = null;
                child.Dispose();
            }
        }
    }

    public class Controller
    {
        int _selectedIndex;

        internal Controller(string name, int pageCount)
        {
            this.name = name;
            this.pageCount = Math.Max(pageCount, 1);
        }

        public string name { get; }
        internal int pageCount { get; }

        public int selectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (value < -1 || value >= pageCount) throw new IndexOutOfRangeException("" + value);
                // Setting the index only stores it. No gears are applied and no onChanged event
                // fires, unlike FairyGUI's Controller.
                _selectedIndex = value;
            }
        }
    }

    // A transition's effects on its children are not modelled: it is its duration, played on the engine's frames.
    public class Transition
    {
        readonly float duration;
        readonly GComponent _owner;
        GTweener _tweener;
        PlayCompleteCallback _onComplete;
        int _timesLeft;
        float _timeScale = 1;

        internal Transition(GComponent owner, string name, float duration)
        {
            _owner = owner;
            this.name = name;
            this.duration = duration;
        }

        public string name { get; }
        public bool playing => _tweener != null;
        public bool invalidateBatchingEveryFrame { get; set; }

        public float timeScale
        {
            get => _timeScale;
            set
            {
                _timeScale = value;
                _tweener?.SetTimeScale(value);
            }
        }

        public void Play() { Play(1, 0, null); }
        public void Play(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }
        public void PlayReverse(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }

        // times: how many runs (-1 = until stopped); delay: seconds before the first run.
        internal void Play(int times, float delay, PlayCompleteCallback onComplete)
        {
            Stop(true, true);
            _timesLeft = times == 0 ? 1 : times;
            _onComplete = onComplete;
            Run(delay + duration);
        }

        void Run(float seconds)
        {
            _tweener = GTween.DelayedCall(seconds).SetTimeScale(_timeScale).SetTarget(_owner).OnComplete(RunDone);
        }

        void RunDone()
        {
            _tweener = null;
            if (_timesLeft > 0) _timesLeft--;
            if (_timesLeft != 0)
            {
                Run(duration);
                return;
            }
            var cb = _onComplete;
            _onComplete = null;
            cb?.Invoke();
        }

        internal void Stop(bool setAllToEnd, bool processCallback)
        {
            if (_tweener == null) return;
            _tweener.Kill();
            _tweener = null;
            var cb = _onComplete;
            _onComplete = null;
            if (processCallback) cb?.Invoke();
        }

        public void SetAutoPlay(bool value, int times, float delay)
        {
            if (value) Play(times, delay, null);
            else Stop(false, false);
        }
    }
}
