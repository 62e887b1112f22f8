// Stand-in for FairyGUI (UI library): the object kinds — GButton, GTextField, GTextInput, GLoader, GGraph, GImage, GProgressBar, GGroup.
using UnityEngine;

namespace FairyGUI
{
    public class GButton : GComponent
    {
        string _title, _icon;
        GObject _titleObject, _iconObject;
        internal bool checkMode;

        public string title
        {
            get => _title;
            set
            {
                _title = value;
                if (_titleObject != null) _titleObject.text = value;
            }
        }

        public override string text { get => title; set => title = value; }

        public override string icon
        {
            get => _icon;
            set
            {
                _icon = value;
                if (_iconObject != null) _iconObject.icon = value;
            }
        }

        public bool selected { get; set; }

        // The children named "title" and "icon" show the button's title and icon.
        internal void Bind()
        {
            _titleObject = GetChild("title");
            _iconObject = GetChild("icon");
            if (_titleObject != null) _title = _titleObject.text;
            if (_iconObject != null) _icon = _iconObject.icon;
        }

        // A click toggles a check button.
        internal void Toggle()
        {
            if (checkMode) selected = !selected;
        }
    }

    public class GTextField : GObject
    {
        string _text = "";

        public override string text { get => _text; set => _text = value ?? ""; }
    }

    public class GTextInput : GTextField
    {
    }

    public class GLoader : GObject
    {
        public string url { get; set; }
        public override string icon { get => url; set => url = value; }
        public Color color { get; set; } = Color.white;
    }

    public class GGraph : GObject
    {
        DisplayObject _native;

        public Color color { get; set; } = Color.white;

        public override DisplayObject displayObject => _native ?? base.displayObject;

        // The object shown in place of the graph; the previous one is left to its owner.
        public void SetNativeObject(DisplayObject obj)
        {
            _native = obj;
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            base.Dispose();
            _native?.Dispose();
        }
    }

    public class GImage : GObject
    {
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1;
    }

    public class GProgressBar : GComponent
    {
        public double max { get; set; } = 100;
        public double value { get; set; }
    }

    public class GGroup : GObject
    {
    }
}
