// Stand-in for FairyGUI (UI library): UIPackage (reads the XML views under Resources), UIObjectFactory extensions, FairyGUI.Utils.XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI.Utils
{
    // Only a parameter type: ConstructFromXML receives null.
    public class XML
    {
    }
}

namespace FairyGUI
{
    public static class UIObjectFactory
    {
        internal static readonly Dictionary<string, Type> extensions = new Dictionary<string, Type>();

        // The package creates objects of this class (parameterless constructor) for the item at url.
        public static void SetPackageItemExtension(string url, Type type)
        {
            extensions[url] = type;
        }
    }

    // A package is a folder under Resources with one XML file per component (see design.md).
    public class UIPackage
    {
        static readonly Dictionary<string, UIPackage> packages = new Dictionary<string, UIPackage>();
        readonly Dictionary<string, XElement> views = new Dictionary<string, XElement>();
        readonly string assetPath;

        UIPackage(string name, string assetPath)
        {
            this.name = name;
            this.assetPath = assetPath;
        }

        public string name { get; }

        /// <summary>
        /// Nothing is loaded here, so a missing folder goes unnoticed until an object is created
        /// from it. FairyGUI's AddPackage loads the package's description as soon as it is added.
        /// </summary>
        public static UIPackage AddPackage(string assetPath)
        {
            string pkgName = assetPath.TrimEnd('/');
            pkgName = pkgName.Substring(pkgName.LastIndexOf('/') + 1);
            if (!packages.TryGetValue(pkgName, out var pkg)) packages[pkgName] = pkg = new UIPackage(pkgName, assetPath.TrimEnd('/'));
            return pkg;
        }

        public static GObject CreateObject(string pkgName, string resName)
        {
            if (packages.TryGetValue(pkgName, out var pkg)) return pkg.Create(resName);
            Debug.LogError("FairyGUI: package not found - " + pkgName);
            return null;
        }

        // ui://Package/Name
        internal static GObject CreateObjectFromURL(string url)
        {
            if (url == null || !url.StartsWith("ui://")) return null;
            string[] parts = url.Substring(5).Split('/');
            return parts.Length == 2 ? CreateObject(parts[0], parts[1]) : null;
        }

        XElement View(string resName)
        {
            if (!views.TryGetValue(resName, out var view))
            {
                var asset = Resources.Load(assetPath + "/" + resName) as TextAsset;
                view = asset == null ? null : XDocument.Parse(asset.text).Root;
                views[resName] = view;
            }
            return view;
        }

        GObject Create(string resName)
        {
            var view = View(resName);
            if (view == null)
            {
                Debug.LogError("FairyGUI: resource not found - " + resName + " in " + name);
                return null;
            }
            UIObjectFactory.extensions.TryGetValue("ui://" + name + "/" + resName, out var ext);
            var obj = ext != null ? (GObject)Activator.CreateInstance(ext) : New(view);
            obj.resourceName = resName;
            Fill(obj, view);
            return obj;
        }

        static GObject New(XElement e)
        {
            string kind = (string)e.Attribute("extention") switch
            {
                "Button" => "button",
                "ProgressBar" => "progress",
                _ => e.Name.LocalName,
            };
            switch (kind)
            {
                case "component": return new GComponent();
                case "button": return new GButton();
                case "text": return new GTextField();
                case "input": return new GTextInput();
                case "list": return new GList();
                case "loader": return new GLoader();
                case "graph": return new GGraph();
                case "image": return new GImage();
                case "progress": return new GProgressBar();
                case "group": return new GGroup();
                default: throw new InvalidDataException("FairyGUI: unknown element <" + kind + ">");
            }
        }

        // Children, controllers and transitions, then the element's attributes, then ConstructFromXML.
        void Fill(GObject obj, XElement e)
        {
            if (obj is GComponent com)
            {
                var grouped = new List<(GObject, string)>();
                foreach (var c in e.Elements())
                {
                    string cname = (string)c.Attribute("name") ?? "";
                    if (c.Name.LocalName == "controller")
                    {
                        com._controllers.Add(new Controller(cname, Int(c, "pages", 1)));
                    }
                    else if (c.Name.LocalName == "transition")
                    {
                        com._transitions.Add(new Transition(com, cname, Float(c, "duration", 0)));
                    }
                    else
                    {
                        var child = CreateChild(c);
                        if (child == null) continue;
                        com.AddChild(child);
                        if (c.Attribute("group") != null) grouped.Add((child, (string)c.Attribute("group")));
                    }
                }
                foreach (var (child, g) in grouped) child.group = com.GetChild(g) as GGroup;
                (obj as GButton)?.Bind();
            }
            Apply(obj, e);
            (obj as GComponent)?.ConstructFromXML(null);
        }

        GObject CreateChild(XElement e)
        {
            string src = (string)e.Attribute("src");
            if (src == null)
            {
                var inline = New(e);
                Fill(inline, e);
                return inline;
            }
            var obj = Create(src);
            if (obj != null) Apply(obj, e);
            return obj;
        }

        static void Apply(GObject obj, XElement e)
        {
            // Only the attributes named in this switch take effect. Others, such as rotation,
            // scale or pivot, are skipped without notice, whereas FairyGUI sets those from the
            // package too.
            foreach (var a in e.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "name": obj.name = v; break;
                    case "xy": var p = Pair(v); obj.SetXY(p.x, p.y); break;
                    case "size": var s = Pair(v); obj.SetSize(s.x, s.y); break;
                    case "visible": obj.visible = v == "true"; break;
                    case "alpha": obj.alpha = Parse(v); break;
                    case "touchable": obj.touchable = v == "true"; break;
                    case "enabled": obj.enabled = v == "true"; break;
                    case "text": obj.text = v; break;
                    case "title": if (obj is GButton b) b.title = v; break;
                    case "icon": obj.icon = v.Length > 0 ? v : null; break;
                    case "url": if (obj is GLoader l) l.url = v.Length > 0 ? v : null; break;
                    case "selected": if (obj is GButton sb) sb.selected = v == "true"; break;
                    case "mode":
                        if (obj is GButton mb) mb.checkMode = v == "Check";
                        break;
                    case "max": if (obj is GProgressBar pm) pm.max = Parse(v); break;
                    case "value": if (obj is GProgressBar pv) pv.value = Parse(v); break;
                    case "fillAmount": if (obj is GImage im) im.fillAmount = Parse(v); break;
                    case "defaultItem": if (obj is GList ld) ld.defaultItem = v; break;
                    case "layout": if (obj is GList ll) ll.layout = v; break;
                    case "lineItemCount": if (obj is GList lc) lc.lineItemCount = (int)Parse(v); break;
                    case "lineGap": if (obj is GList lg) lg.lineGap = Parse(v); break;
                    case "columnGap": if (obj is GList lcg) lcg.columnGap = Parse(v); break;
                }
            }
        }

        static float Parse(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static float Float(XElement e, string attr, float def) => e.Attribute(attr) is XAttribute a ? Parse(a.Value) : def;
        static int Int(XElement e, string attr, int def) => (int)Float(e, attr, def);

        static Vector2 Pair(string s)
        {
            string[] p = s.Split(',');
            return new Vector2(Parse(p[0]), Parse(p[1]));
        }
    }
}
