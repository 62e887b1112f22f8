// Stand-in for FairyGUI (UI library): Window (Show/Hide, OnInit/OnShown/OnHide, contentPane), GRoot and UIContentScaler.
using UnityEngine;

namespace FairyGUI
{
    public class Window : GComponent
    {
        GComponent _contentPane;
        bool _inited;

        public GComponent contentPane
        {
            get => _contentPane;
            set
            {
                if (_contentPane == value) return;
                if (_contentPane != null) RemoveChild(_contentPane);
                _contentPane = value;
                if (value == null) return;
                AddChild(value);
                SetSize(value.width, value.height);
                value.AddRelation(this, RelationType.Size);
            }
        }

        public bool isShowing => parent != null;

        // Adds the window to GRoot; the first time OnInit runs, then OnShown (not again while it stays shown).
        public void Show()
        {
            bool wasShowing = isShowing;
            GRoot.inst.AddChild(this);
            if (wasShowing) return;
            if (!_inited)
            {
                _inited = true;
                OnInit();
            }
            OnShown();
        }

        public void Hide()
        {
            if (!isShowing) return;
            RemoveFromParent();
            OnHide();
        }

        protected virtual void OnInit() { }
        protected virtual void OnShown() { }
        protected virtual void OnHide() { }
    }

    public class GRoot : GComponent
    {
        static GRoot _inst;

        public static GRoot inst => _inst ??= new GRoot();

        // Screen pixels per GRoot unit.
        public static float contentScaleFactor { get; private set; } = 1;

        GRoot()
        {
            name = "GRoot";
            SetSize(1080, 1920);
            _ = Stage.inst;
        }

        // The object the last touch landed on.
        public GObject touchTarget => Stage.inst.touchTarget;

        // GRoot keeps the design size; the factor maps screen pixels onto it.
        public void SetContentScaleFactor(int designResolutionX, int designResolutionY, UIContentScaler.ScreenMatchMode screenMatchMode)
        {
            SetSize(designResolutionX, designResolutionY);
            float sx = (float)Screen.width / designResolutionX, sy = (float)Screen.height / designResolutionY;
            float f = screenMatchMode == UIContentScaler.ScreenMatchMode.MatchWidth ? sx
                : screenMatchMode == UIContentScaler.ScreenMatchMode.MatchHeight ? sy : Mathf.Min(sx, sy);
            contentScaleFactor = f > 0 ? f : 1;
        }
    }

    public class UIContentScaler
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, MatchWidth, MatchHeight }
    }
}
