// The start's hands on the UI: finds objects by path, taps, drags, keys, and prints the screen as a tree.
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;

internal static class UiDriver
{
    // "MainUI/btn_buy", "ShopUI/vir_list/2/btn_jinbi": the top name is a GRoot child's name, resource name, window
    // content's resource name or class name (topmost first); then children by name, a number in a list being an item.
    public static GObject Find(string path)
    {
        string[] parts = path.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return null;
        var tops = GRoot.inst._children.AsEnumerable().Reverse().ToList();
        GObject obj = tops.FirstOrDefault(o => o.name == parts[0])
            ?? tops.FirstOrDefault(o => o.resourceName == parts[0] || (o as Window)?.contentPane?.resourceName == parts[0])
            ?? tops.FirstOrDefault(o => o.GetType().Name == parts[0]);
        for (int i = 1; i < parts.Length && obj != null; i++) obj = Child(obj, parts[i]);
        return obj;
    }

    static GObject Child(GObject obj, string part)
    {
        if (obj is GList list && int.TryParse(part, out int index))
            return index >= 0 && index < list.numItems ? list.GetChildAt(index) : null;
        var com = obj as GComponent;
        return com?.GetChild(part) ?? (obj as Window)?.contentPane?.GetChild(part);
    }

    // Why a finger cannot reach the object, or null when it can.
    public static string Blocked(GObject obj)
    {
        if (obj == null || obj.isDisposed) return "no such object";
        if (!obj.visibleOnStage) return "'" + obj.name + "' is not shown";
        for (var o = obj; o != null; o = o.parent)
        {
            if (!o.enabled) return "'" + o.name + "' is disabled";
            if (!o.touchable) return "'" + o.name + "' is not touchable";
        }
        return null;
    }

    // The finger goes down on obj (or on no UI when obj is null): mouse button 0 is down this frame, the stage
    // reports the touch and its target, onTouchBegin fires.
    static void TouchDown(GObject obj)
    {
        Input.SetMouseButton(0);
        var stage = Stage.inst;
        stage.touchTarget = obj;
        Vector2 at = obj == null ? Vector2.zero : obj.LocalToGlobal(new Vector2(obj.width / 2, obj.height / 2));
        stage.lastInput = new InputEvent { x = at.x, y = at.y };
        stage.onTouchBegin.Call();
    }

    // A touch on the screen outside the UI.
    public static void Touch()
    {
        Run(() => TouchDown(null));
    }

    // A tap: the touch, then the click, which bubbles up from obj; a check button on the way toggles first.
    public static bool Tap(GObject obj)
    {
        if (Blocked(obj) != null) return false;
        Run(() =>
        {
            TouchDown(obj);
            var chain = new System.Collections.Generic.List<GObject>();
            for (var o = obj; o != null && !(o is GRoot); o = o.parent) chain.Add(o);
            foreach (var o in chain)
            {
                (o as GButton)?.Toggle();
                o.onClick.Call();
            }
        });
        return true;
    }

    // A handler that throws is logged, as Unity logs an exception thrown during the frame, and the game goes on.
    static void Run(System.Action action)
    {
        try
        {
            action();
        }
        catch (System.Exception e)
        {
            Engine.LogException(e);
        }
    }

    // A finger drag from one object to another. Unless onDragStart prevents it, the object itself is dragged onto
    // the target; otherwise a drag started with DragDropManager drops on the target. A finger dragging an item of a
    // list that isn't draggable swipes the list, the item moving to where the other item was.
    public static bool Drag(GObject from, GObject to)
    {
        if (Blocked(from) != null || Blocked(to) != null) return false;
        if (!from.draggable)
        {
            if (!(from.parent is GList list) || to.parent != list) return false;
            Run(() =>
            {
                TouchDown(from);
                list.scrollPane.Swipe(from.x - to.x, from.y - to.y);
            });
            return true;
        }
        Run(() =>
        {
            TouchDown(from);
            var stage = Stage.inst;
            if (!from.onDragStart.Call(0))
            {
                Vector2 at = to.rootPosition - from.rootPosition + new Vector2(from.x, from.y);
                from.SetXY(at.x, at.y);
                stage.touchTarget = to;
                from.onDragEnd.Call();
                return;
            }
            stage.touchTarget = to;
            DragDropManager.inst.Drop(to);
        });
        return true;
    }

    public static void Key(KeyCode key)
    {
        var stage = Stage.inst;
        stage.lastInput = new InputEvent { keyCode = key };
        Run(() => stage.onKeyDown.Call());
    }

    // Every shown window and component from GRoot down, one per line, indented by depth.
    public static string Dump()
    {
        var sb = new StringBuilder();
        foreach (var obj in GRoot.inst._children.ToArray()) Write(sb, obj, 0, null);
        return sb.ToString();
    }

    static void Write(StringBuilder sb, GObject obj, int depth, string label)
    {
        if (!obj.shown) return;
        var com = obj as GComponent;
        var win = obj as Window;
        string line = Describe(obj, label);
        if (obj.offScreen)
        {
            sb.Append(line).Append(" (off screen)\n");
            return;
        }
        var inner = new StringBuilder();
        if (com != null)
        {
            bool isList = obj is GList;
            var kids = win?.contentPane != null ? win.contentPane._children : com._children;
            for (int i = 0; i < kids.Count; i++)
                if (!(obj is GButton && (kids[i].name == "title" || kids[i].name == "icon")))
                    Write(inner, kids[i], depth + 1, isList ? "#" + i : null);
        }
        if (line == null && inner.Length == 0) return;
        sb.Append(' ', depth * 2).Append(line ?? "(" + obj.GetType().Name + ")").Append('\n').Append(inner);
    }

    // One line about the object, or null when it shows nothing (an empty text, loader or graph; an unnamed image).
    static string Describe(GObject obj, string label)
    {
        if (obj is GTextField tf && !(obj is GTextInput) && tf.text.Length == 0 || obj is GLoader ld && string.IsNullOrEmpty(ld.url)
            || obj is GGraph gr && !(gr.displayObject is GoWrapper gw && gw.wrapTarget != null || gr.displayObject is Container))
            return label;
        var s = new StringBuilder();
        void Add(string part)
        {
            if (!string.IsNullOrEmpty(part)) s.Append(s.Length > 0 ? " " : "").Append(part);
        }
        Add(label);
        var win = obj as Window;
        string res = win != null ? win.contentPane?.resourceName : obj.resourceName;
        Add(obj.name.Length > 0 ? obj.name : res);
        if (res != null && obj.name.Length > 0 && res != obj.name) Add("<" + res + ">");
        switch (obj)
        {
            case Window _: Add("[window]"); break;
            case GButton b:
                Add("[button]");
                if (!string.IsNullOrEmpty(b.title)) Add(Quote(b.title));
                if (!string.IsNullOrEmpty(b.icon)) Add("icon=" + Short(b.icon));
                if (b.checkMode) Add(b.selected ? "(on)" : "(off)");
                break;
            case GTextInput t: Add("[input] " + Quote(t.text)); break;
            case GTextField t: Add(Quote(t.text)); break;
            case GProgressBar p: Add("[progress " + Num(p.value) + "/" + Num(p.max) + "]"); break;
            case GList l: Add("[list " + l.numItems + "]"); break;
            case GLoader l: Add("-> " + Short(l.url)); break;
            case GGraph g: Add("[model " + Models(g.displayObject) + "]"); break;
        }
        var ctrl = (win?.contentPane ?? obj as GComponent)?._controllers;
        if (ctrl != null) foreach (var c in ctrl) Add(c.name + "=" + c.selectedIndex);
        if (!obj.enabled) Add("(disabled)");
        return s.Length > 0 ? s.ToString() : null;
    }

    // What a graph shows: its wrapper's model, or a container's models back to front.
    static string Models(DisplayObject d) => d is Container c ? string.Join(" + ", c.children.Select(Models)) : ((GoWrapper)d).wrapTarget.name;

    static string Num(double v) => v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);

    static string Short(string url) => url.StartsWith("ui://") ? url.Substring(url.LastIndexOf('/') + 1) : url;

    static string Quote(string text) => "\"" + text.Replace("\n", "\\n").Replace("\r", "") + "\"";
}
