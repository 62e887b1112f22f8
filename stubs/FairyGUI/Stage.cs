// Stand-in for FairyGUI (UI library): Stage and its frame driver, StageCamera, DisplayObject, GoWrapper, Container,
// DragDropManager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public class DisplayObject
    {
        GameObject _gameObject;
        float _rotationX;
        EventListener _onTouchBegin, _onKeyDown;

        internal bool isDisposed { get; private set; }

        // Created on first use under the Stage's GameObject, so it lives across scene loads with the UI.
        public virtual GameObject gameObject
        {
            get
            {
                if (_gameObject == null && !isDisposed)
                {
                    _gameObject = new GameObject(GetType().Name);
                    _gameObject.transform.SetParent(Stage.inst.gameObject.transform, false);
                }
                return _gameObject;
            }
        }

        public float rotationX
        {
            get => _rotationX;
            set
            {
                _rotationX = value;
                var t = gameObject.transform;
                t.localEulerAngles = new Vector3(value, t.localEulerAngles.y, t.localEulerAngles.z);
            }
        }

        public EventListener onTouchBegin => _onTouchBegin ??= new EventListener(this);
        public EventListener onKeyDown => _onKeyDown ??= new EventListener(this);

        public virtual void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            if (_gameObject != null) UnityEngine.Object.Destroy(_gameObject);
        }
    }

    // Shows a GameObject (a model, an effect) inside the UI: the target is moved under the wrapper's GameObject.
    public class GoWrapper : DisplayObject
    {
        GameObject _wrapTarget;

        public GoWrapper() { }
        public GoWrapper(GameObject go) { wrapTarget = go; }

        public GameObject wrapTarget
        {
            get => _wrapTarget;
            set
            {
                _wrapTarget = value;
                if (value != null && !isDisposed) value.transform.SetParent(gameObject.transform, false);
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            if (_wrapTarget != null) UnityEngine.Object.Destroy(_wrapTarget);
            _wrapTarget = null;
            base.Dispose();
        }
    }

    // Holds other display objects under its GameObject, in the order added (later ones in front).
    public class Container : DisplayObject
    {
        internal readonly List<DisplayObject> children = new List<DisplayObject>();

        public void AddChild(DisplayObject child)
        {
            children.Add(child);
            child.gameObject.transform.SetParent(gameObject.transform, false);
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            foreach (var child in children) child.Dispose();
            base.Dispose();
        }
    }

    public class Stage : DisplayObject
    {
        static Stage _inst;
        readonly GameObject _root;

        internal GObject touchTarget;
        internal InputEvent lastInput = new InputEvent();

        // A GameObject kept across scene loads, with the UI's AudioSource and the driver that runs the UI each frame.
        Stage()
        {
            _root = new GameObject("Stage");
            UnityEngine.Object.DontDestroyOnLoad(_root);
            _root.AddComponent<AudioSource>();
            _root.AddComponent<StageEngine>();
        }

        public static Stage inst
        {
            get
            {
                if (_inst == null || _inst._root == null) _inst = new Stage();
                return _inst;
            }
        }

        public static bool isTouchOnUI => _inst != null && _inst.touchTarget != null;

        public override GameObject gameObject => _root;

        internal void Tick()
        {
            GTween.Update();
            UpdateTree(GRoot.inst);
        }

        static void UpdateTree(GComponent c)
        {
            if (c.isDisposed || !c.visible) return;
            try
            {
                c.CallUpdate();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
            foreach (var child in c._children.ToArray())
                if (child is GComponent com && com._parent == c) UpdateTree(com);
        }
    }

    internal class StageEngine : MonoBehaviour
    {
        void Update()
        {
            Stage.inst.Tick();
        }
    }

    // FairyGUI's timer host: a coroutine started here runs on the stage's driver, which lives across scene loads.
    public class Timers
    {
        public static Timers inst { get; } = new Timers();

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) =>
            Stage.inst.gameObject.GetComponent<StageEngine>().StartCoroutine(routine);
    }

    public static class StageCamera
    {
        static Camera _main;

        public static float DefaultCameraSize = 5;

        // The UI camera: it looks at the middle of the stage, DefaultCameraSize being half the stage height.
        public static Camera main
        {
            get
            {
                if (_main == null)
                {
                    var go = new GameObject("Stage Camera");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _main = go.AddComponent<Camera>();
                }
                var root = GRoot.inst;
                _main.transform.position = new Vector3(DefaultCameraSize * root.width / root.height, -DefaultCameraSize, 0);
                return _main;
            }
        }
    }

    public class DragDropManager
    {
        static DragDropManager _inst;
        object _sourceData;

        public static DragDropManager inst => _inst ??= new DragDropManager();

        // The icon that follows the finger during a drag.
        public GLoader dragAgent { get; }

        internal bool dragging => dragAgent.parent != null;

        DragDropManager()
        {
            dragAgent = new GLoader { name = "DragDropAgent", touchable = false, draggable = true, sortingOrder = int.MaxValue };
            dragAgent.SetSize(100, 100);
        }

        public void StartDrag(GObject source, string icon, object sourceData, int touchPointID = -1)
        {
            if (dragging) return;
            _sourceData = sourceData;
            dragAgent.url = icon;
            GRoot.inst.AddChild(dragAgent);
            Vector2 at = source.rootPosition + new Vector2(source.width / 2, source.height / 2);
            dragAgent.SetXY(at.x - dragAgent.width / 2, at.y - dragAgent.height / 2);
        }

        // The finger lifts over target: the first object from it upwards that listens to onDrop gets the data,
        // then the agent's onDragEnd fires.
        internal void Drop(GObject target)
        {
            if (!dragging) return;
            GRoot.inst.RemoveChild(dragAgent);
            object data = _sourceData;
            _sourceData = null;
            for (var obj = target; obj != null; obj = obj.parent)
            {
                if (obj.hasDropListener)
                {
                    obj.onDrop.Call(data);
                    break;
                }
            }
            dragAgent.onDragEnd.Call();
        }
    }
}
