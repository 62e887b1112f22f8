// Stand-in for FairyGUI (UI library): GObject, the base of every UI object — geometry, state, events, relations, tweening.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public enum RelationType { Size }

    public class GObject
    {
        public string name = "";

        internal GComponent _parent;
        internal string resourceName;
        internal GGroup group;
        float _x, _y, _z, _width, _height, _scaleX = 1, _scaleY = 1, _pivotX, _pivotY;
        bool _pivotAsAnchor;
        int _sortingOrder;
        DisplayObject _displayObject;
        EventListener _onClick, _onDragStart, _onDragEnd, _onDrop;
        List<GObject> _sizeFollowers;

        public GComponent parent => _parent;
        internal bool isDisposed { get; private set; }

        public float x { get => _x; set => SetXY(value, _y); }
        public float y { get => _y; set => SetXY(_x, value); }
        public float width { get => _width; set => SetSize(value, _height); }
        public float height { get => _height; set => SetSize(_width, value); }

        public Vector3 position
        {
            get => new Vector3(_x, _y, _z);
            set
            {
                _z = value.z;
                SetXY(value.x, value.y);
            }
        }

        public Vector2 size { get => new Vector2(_width, _height); set => SetSize(value.x, value.y); }
        public Vector2 scale { get => new Vector2(_scaleX, _scaleY); set => SetScale(value.x, value.y); }
        /// <summary>
        /// These properties only store their value here, with no effect on any display object. In
        /// FairyGUI, setting them also updates the display object.
        /// </summary>
        public float rotation { get; set; }
        public float alpha { get; set; } = 1;
        public bool visible { get; set; } = true;
        public bool touchable { get; set; } = true;
        public bool enabled { get; set; } = true;
        public bool draggable { get; set; }

        public int sortingOrder
        {
            get => _sortingOrder;
            set
            {
                _sortingOrder = value < 0 ? 0 : value;
                _parent?.SortChildren();
            }
        }

        public virtual string text { get => null; set { } }
        public virtual string icon { get => null; set { } }

        public EventListener onClick => _onClick ??= new EventListener(this);
        public EventListener onDragStart => _onDragStart ??= new EventListener(this);
        public EventListener onDragEnd => _onDragEnd ??= new EventListener(this);
        public EventListener onDrop => _onDrop ??= new EventListener(this);
        internal bool hasDropListener => _onDrop != null && !_onDrop.isEmpty;

        public virtual DisplayObject displayObject => _displayObject ??= new DisplayObject();

        public GComponent asCom => this as GComponent;
        public GButton asButton => this as GButton;
        public GTextField asTextField => this as GTextField;
        public GLoader asLoader => this as GLoader;
        public GGraph asGraph => this as GGraph;
        public GImage asImage => this as GImage;
        public GProgressBar asProgress => this as GProgressBar;
        public GList asList => this as GList;
        public GGroup asGroup => this as GGroup;

        /// <summary>
        /// Only the two fields change. FairyGUI's SetXY is public and also moves the display object
        /// and updates the objects related to this one.
        /// </summary>
        internal void SetXY(float xv, float yv)
        {
            _x = xv;
            _y = yv;
        }

        public virtual void SetSize(float w, float h)
        {
            float dw = w - _width, dh = h - _height;
            _width = w;
            _height = h;
            if (_sizeFollowers == null || (dw == 0 && dh == 0)) return;
            foreach (var f in _sizeFollowers.ToArray())
                if (!f.isDisposed) f.SetSize(f._width + dw, f._height + dh);
        }

        public void SetScale(float sx, float sy)
        {
            // Only the fields change here. In FairyGUI, scaling also updates the display object.
            _scaleX = sx;
            _scaleY = sy;
        }

        public void SetPivot(float xv, float yv, bool asAnchor = false)
        {
            _pivotX = xv;
            _pivotY = yv;
            _pivotAsAnchor = asAnchor;
        }

        // Top-left corner in the parent's space (x/y name the pivot when it is an anchor).
        internal Vector2 topLeft => _pivotAsAnchor ? new Vector2(_x - _pivotX * _width, _y - _pivotY * _height) : new Vector2(_x, _y);

        // Top-left corner in GRoot's space.
        internal Vector2 rootPosition
        {
            get
            {
                Vector2 p = topLeft;
                for (var c = _parent; c != null && !(c is GRoot); c = c._parent)
                {
                    p += c.topLeft;
                    if (c.scrollPane != null) p -= new Vector2(c.scrollPane.posX, c.scrollPane.posY);
                }
                return p;
            }
        }

        internal bool onStage
        {
            get
            {
                GObject o = this;
                while (o._parent != null) o = o._parent;
                return o is GRoot;
            }
        }

        // Shown here: visible, not scaled to nothing, group shown.
        internal bool shown => visible && _scaleX != 0 && _scaleY != 0 && (group == null || group.visible);

        // Shown here and in every parent, on the stage, its top-level object overlapping the screen.
        internal bool visibleOnStage
        {
            get
            {
                GObject o = this;
                for (; o._parent != null; o = o._parent)
                    if (!o.shown || o.offScreen) return false;
                return o is GRoot;
            }
        }

        // A GRoot child placed wholly outside the screen.
        internal bool offScreen
        {
            get
            {
                var p = topLeft;
                var r = GRoot.inst;
                return _parent is GRoot && (p.x >= r.width || p.y >= r.height || p.x + _width * _scaleX <= 0 && _width > 0 || p.y + _height * _scaleY <= 0 && _height > 0);
            }
        }

        public void AddRelation(GObject target, RelationType relationType)
        {
            if (target == null || target == this) return;
            target._sizeFollowers ??= new List<GObject>();
            if (!target._sizeFollowers.Contains(this)) target._sizeFollowers.Add(this);
        }

        public void Center()
        {
            GComponent r = _parent ?? GRoot.inst;
            SetXY((int)((r.width - _width) / 2), (int)((r.height - _height) / 2));
        }

        public void MakeFullScreen()
        {
            SetSize(GRoot.inst.width, GRoot.inst.height);
        }

        public GTweener TweenMove(Vector2 endValue, float duration)
        {
            var tweener = GTween.To(new Vector3(_x, _y, 0), endValue, duration).SetTarget(this);
            tweener.apply = t => SetXY(t.value.x, t.value.y);
            return tweener;
        }

        /// <summary>
        /// Here conversion only shifts by rootPosition and the content scale factor, ignoring each
        /// ancestor's scale and rotation. FairyGUI's GlobalToLocal and LocalToGlobal take both into
        /// account.
        /// </summary>
        public Vector2 GlobalToLocal(Vector2 pt) => pt / GRoot.contentScaleFactor - (this is GRoot ? Vector2.zero : rootPosition);

        internal Vector2 LocalToGlobal(Vector2 pt) => (pt + (this is GRoot ? Vector2.zero : rootPosition)) * GRoot.contentScaleFactor;

        public Rect TransformRect(Rect rect, GObject targetSpace)
        {
            Vector2 from = this is GRoot ? Vector2.zero : rootPosition;
            Vector2 to = targetSpace == null || targetSpace is GRoot ? Vector2.zero : targetSpace.rootPosition;
            return new Rect(rect.x + from.x - to.x, rect.y + from.y - to.y, rect.width, rect.height);
        }

        public void RemoveFromParent()
        {
            _parent?.RemoveChild(this);
        }

        public virtual void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            RemoveFromParent();
            _displayObject?.Dispose();
        }
    }
}
