// Stand-in for FairyGUI (UI library): GList (items from defaultItem, renderer, layout, first-in-view, selection) and ScrollPane.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void ListItemRenderer(int index, GObject item);

    // A virtual list here materialises all its items: child index = item index.
    public class GList : GComponent
    {
        readonly Stack<GObject> _pool = new Stack<GObject>();
        internal string layout = "column";
        internal int lineItemCount;
        internal float lineGap, columnGap;
        bool _virtual;

        public string defaultItem;
        public ListItemRenderer itemRenderer;

        public GList()
        {
            scrollPane = new ScrollPane(this);
        }

        public int numItems
        {
            get => numChildren;
            set
            {
                while (numChildren > value)
                {
                    var item = _children[numChildren - 1];
                    RemoveChild(item);
                    _pool.Push(item);
                }
                while (numChildren < value) AddChild(_pool.Count > 0 ? _pool.Pop() : NewItem());
                Layout();
                Render();
            }
        }

        GObject NewItem()
        {
            var item = UIPackage.CreateObjectFromURL(defaultItem);
            if (item == null) throw new InvalidOperationException("FairyGUI: list '" + name + "' cannot create its item '" + defaultItem + "'");
            return item;
        }

        void Render()
        {
            if (itemRenderer == null) return;
            for (int i = 0; i < numChildren; i++) itemRenderer(i, _children[i]);
        }

        public void SetVirtual() { _virtual = true; }

        public void RefreshVirtualList()
        {
            Layout();
            Render();
        }

        // Items sit by index: a row/column one after another, a flow in lines of lineItemCount (or as many as fit).
        internal void Layout()
        {
            float cx = 0, cy = 0, cw = 0, ch = 0;
            int perLine = lineItemCount;
            for (int i = 0; i < numChildren; i++)
            {
                var item = _children[i];
                float w = item.width, h = item.height;
                if (perLine <= 0) perLine = layout == "flow_hz" ? Fit(width, w, columnGap) : Fit(height, h, lineGap);
                switch (layout)
                {
                    case "row": item.SetXY(cx, 0); cx += w + columnGap; break;
                    case "flow_hz": item.SetXY(i % perLine * (w + columnGap), i / perLine * (h + lineGap)); break;
                    case "flow_vt": item.SetXY(i / perLine * (w + columnGap), i % perLine * (h + lineGap)); break;
                    default: item.SetXY(0, cy); cy += h + lineGap; break;
                }
                cw = Math.Max(cw, item.x + w);
                ch = Math.Max(ch, item.y + h);
            }
            scrollPane.contentWidth = cw;
            scrollPane.contentHeight = ch;
            scrollPane.SetPos(scrollPane.posX, scrollPane.posY);
        }

        static int Fit(float view, float item, float gap) => item + gap > 0 ? Math.Max(1, (int)((view + gap) / (item + gap))) : 1;

        bool InView(GObject item)
        {
            var sp = scrollPane;
            return item.x + item.width > sp.posX && item.x < sp.posX + width && item.y + item.height > sp.posY && item.y < sp.posY + height;
        }

        public int GetFirstChildInView()
        {
            for (int i = 0; i < numChildren; i++)
                if (InView(_children[i])) return i;
            return -1;
        }

        /// <summary>
        /// Every button child except the one at index is deselected, whatever the list's selection
        /// mode. In FairyGUI, AddSelection in multiple-selection mode leaves the other selected
        /// items selected.
        /// </summary>
        public void AddSelection(int index, bool scrollItToView)
        {
            for (int i = 0; i < numChildren; i++)
                if (_children[i] is GButton b) b.selected = i == index;
            if (scrollItToView) ScrollToView(index);
        }

        // Scrolls so that the item is the first in view (as far as the content allows).
        internal void ScrollToView(int index)
        {
            if (index < 0 || index >= numChildren) return;
            // The stub always puts the item at the top-left of the view. FairyGUI's ScrollToView
            // scrolls only as far as needed to bring the item into view.
            scrollPane.SetPos(_children[index].x, _children[index].y);
        }
    }

    public class ScrollPane
    {
        readonly GComponent owner;
        EventListener _onScroll, _onScrollEnd;

        internal ScrollPane(GComponent owner) { this.owner = owner; }

        public float posX { get; private set; }
        internal float posY { get; private set; }
        /// <summary>
        /// The view size is the owner's whole size. In FairyGUI, the view size leaves out scroll
        /// bars and margins.
        /// </summary>
        internal float viewWidth => owner.width;
        internal float viewHeight => owner.height;
        internal float contentWidth, contentHeight;

        public EventListener onScroll => _onScroll ??= new EventListener(owner);
        public EventListener onScrollEnd => _onScrollEnd ??= new EventListener(owner);

        // A finger's swipe: the view moves, then the scroll ends.
        internal void Swipe(float dx, float dy)
        {
            SetPos(posX + dx, posY + dy);
            _onScrollEnd?.Call();
        }

        // Moves the view (kept within the content); onScroll fires when it moved.
        internal void SetPos(float xv, float yv)
        {
            xv = Math.Clamp(xv, 0, Math.Max(0, contentWidth - viewWidth));
            yv = Math.Clamp(yv, 0, Math.Max(0, contentHeight - viewHeight));
            if (xv == posX && yv == posY) return;
            posX = xv;
            posY = yv;
            _onScroll?.Call();
        }
    }
}
