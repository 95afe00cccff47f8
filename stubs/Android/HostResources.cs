// Part of the Android host stand-in: the app's resources and manifest as the device reads them.
// Ids come from the app's generated Resource class; layouts, menus, strings and colours from the
// XML files of its Resources folder; meta-data, package and version from AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Host
{
    /// <summary>
    /// Reads the app's manifest and Resources folders for the host. Manifest.Load must run first,
    /// and without a manifest file its properties fall back to fixed values. ResourceRegistry maps
    /// ids to kind and name, taken from the Resource class passed to Register and from new @+id
    /// names. LayoutBuilder uses it to turn layout and menu XML into views and menu items.
    /// </summary>
    internal static class Manifest
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static string Path;
        static XElement root;

        internal static void Load(string path)
        {
            Path = path;
            root = path != null && File.Exists(path) ? XDocument.Load(path).Root : null;
        }

        static XElement Application => root?.Element("application");

        internal static string Package => (string)root?.Attribute("package") ?? "com.example.app";
        internal static string VersionName => (string)root?.Attribute(AndroidNs + "versionName") ?? "1.0";
        internal static int VersionCode => int.TryParse((string)root?.Attribute(AndroidNs + "versionCode"), out var v) ? v : 1;
        internal static string Label => (string)Application?.Attribute(AndroidNs + "label") ?? Package;

        internal static IList<Content.PM.ProviderInfo> Providers() =>
            (Application?.Elements("provider") ?? Enumerable.Empty<XElement>())
                .Select(p => new Content.PM.ProviderInfo { Name = (string)p.Attribute(AndroidNs + "name"), Authority = (string)p.Attribute(AndroidNs + "authorities") }).ToList();

        internal static OS.Bundle MetaData()
        {
            var bundle = new OS.Bundle();
            foreach (var m in Application?.Elements("meta-data") ?? Enumerable.Empty<XElement>())
            {
                var name = (string)m.Attribute(AndroidNs + "name");
                // An android:resource value is stored as its reference text (or as a bool or int
                // if it parses), where Android stores the resource's integer id. Float values also
                // stay strings here, unlike Android, which stores them as floats.
                var value = (string)m.Attribute(AndroidNs + "value") ?? (string)m.Attribute(AndroidNs + "resource");
                if (name == null) continue;
                if (bool.TryParse(value, out var b)) bundle.PutBoolean(name, b);
                else if (int.TryParse(value, out var i)) bundle.PutInt(name, i);
                else bundle.PutString(name, value);
            }
            return bundle;
        }
    }

    internal static class ResourceRegistry
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        static readonly Dictionary<(string kind, string name), int> byName = new Dictionary<(string, string), int>();
        static readonly List<string> folders = new List<string>();
        static Dictionary<(string kind, string name), string> values;
        static int nextRuntimeId = 0x7f7f0000;

        // Framework (android.R) ids the app and the stand-in's own dialogs use.
        internal const int AlertTitleId = 16908702, MessageId = 16908299, Button1 = 16908313, Button2 = 16908314, Button3 = 16908315;

        static ResourceRegistry()
        {
            Add("android:id", "home", Android.Resource.Id.Home);
            Add("android:id", "content", Android.Resource.Id.Content);
            Add("android:id", "text1", Android.Resource.Id.Text1);
            Add("android:id", "text2", Android.Resource.Id.Text2);
            Add("android:id", "alertTitle", AlertTitleId);
            Add("android:id", "message", MessageId);
            Add("android:id", "button1", Button1);
            Add("android:id", "button2", Button2);
            Add("android:id", "button3", Button3);
        }

        static void Add(string kind, string name, int id)
        {
            if (!byId.ContainsKey(id)) byId[id] = (kind, name);
            if (!byName.ContainsKey((kind, name))) byName[(kind, name)] = id;
        }

        internal static void Register(Type resourceClass, string folder)
        {
            lock (byId)
            {
                foreach (var nested in resourceClass.GetNestedTypes())
                {
                    var kind = char.ToLowerInvariant(nested.Name[0]) + nested.Name.Substring(1);
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        Add(kind, f.Name, (int)f.GetValue(null));
                }
                if (folder != null && !folders.Contains(folder)) folders.Add(folder);
                values = null;
            }
        }

        internal static string NameOf(int id) => byId.TryGetValue(id, out var e) ? e.name : null;

        internal static (string kind, string name)? Lookup(int id) => byId.TryGetValue(id, out var e) ? e : ((string, string)?)null;

        internal static int IdOf(string kind, string name) => byName.TryGetValue((kind, name), out var id) ? id : 0;

        /// <summary>Resolves "@+id/x", "@id/x", "@android:id/x" (the framework's), "@layout/x"; new "@+id" names get a runtime id.</summary>
        internal static int Resolve(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@') return 0;
            var body = reference.Substring(1).TrimStart('+');
            var framework = body.StartsWith("android:", StringComparison.Ordinal);
            if (framework) body = body.Substring("android:".Length);
            var slash = body.IndexOf('/');
            if (slash < 0) return 0;
            var kind = (framework ? "android:" : string.Empty) + body.Substring(0, slash);
            var name = body.Substring(slash + 1);
            lock (byId)
            {
                var id = IdOf(kind, name);
                if (id == 0 && reference.StartsWith("@+", StringComparison.Ordinal)) Add(kind, name, id = nextRuntimeId++);
                return id;
            }
        }

        /// <summary>The XML file of a layout/menu/xml resource, searched in the registered folders (any case, .xml or .axml).</summary>
        internal static string FindFile(string kind, string name)
        {
            foreach (var folder in folders)
            {
                var dir = Path.Combine(folder, kind);
                if (!Directory.Exists(dir)) continue;
                var file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
                    && (f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".axml", StringComparison.OrdinalIgnoreCase)));
                if (file != null) return file;
            }
            return null;
        }

        internal static XElement LoadXml(int id, string expectedKind)
        {
            var entry = Lookup(id) ?? throw new InflateException($"Resource id 0x{id:x} is not registered");
            var file = FindFile(expectedKind, entry.name) ?? throw new InflateException($"No {expectedKind} file for {entry.name} (0x{id:x})");
            return XDocument.Load(file).Root;
        }

        /// <summary>string/color/dimen/bool/integer values from values*/*.xml files.</summary>
        internal static string Value(string kind, string name)
        {
            lock (byId)
            {
                if (values == null)
                {
                    values = new Dictionary<(string, string), string>();
                    // Every values* folder is merged and the first entry of a name wins, whatever
                    // its qualifier. Android instead picks the folder that best matches the device
                    // configuration, and it also processes string escapes and quotes, which this
                    // raw element text skips.
                    foreach (var folder in folders)
                        foreach (var dir in Directory.Exists(folder) ? Directory.GetDirectories(folder, "values*") : new string[0])
                            foreach (var file in Directory.GetFiles(dir, "*.xml"))
                                foreach (var e in XDocument.Load(file).Root.Elements())
                                {
                                    var n = (string)e.Attribute("name");
                                    if (n != null && !values.ContainsKey((e.Name.LocalName, n))) values[(e.Name.LocalName, n)] = e.Value;
                                }
                }
                return values.TryGetValue((kind, name), out var v) ? v : null;
            }
        }

        internal static string Value(int id)
        {
            var entry = Lookup(id);
            return entry == null ? null : Value(entry.Value.kind, entry.Value.name);
        }

        /// <summary>Literal text, or the value of an @string/… reference.</summary>
        internal static string Text(string raw)
        {
            if (raw == null || !raw.StartsWith("@", StringComparison.Ordinal)) return raw;
            var body = raw.Substring(1);
            var slash = body.IndexOf('/');
            return slash < 0 ? raw : Value(body.Substring(0, slash), body.Substring(slash + 1)) ?? raw;
        }
    }

    /// <summary>The attributes of one layout element, as views receive them in their (Context, IAttributeSet) constructor.</summary>
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;
        internal XmlAttributeSet(XElement element) { this.element = element; }
        public int AttributeCount => element.Attributes().Count();
        public string GetAttributeName(int index) => element.Attributes().ElementAt(index).Name.LocalName;
        public string GetAttributeValue(int index) => element.Attributes().ElementAt(index).Value;
        public string GetAttributeValue(string namespaceUri, string name) => (string)element.Attribute(XName.Get(name, namespaceUri ?? string.Empty));
        internal string Android(string name) => (string)element.Attribute(ResourceRegistry.AndroidNs + name);
    }

    /// <summary>Builds View objects from layout XML: one object per element, with id, text, hint, visibility and orientation applied.</summary>
    internal static class LayoutBuilder
    {
        static Dictionary<string, Type> viewTypes;

        internal static View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot)
        {
            var framework = Framework(context, layoutId);
            if (framework != null)
            {
                if (root != null && attachToRoot) { root.AddView(framework); return root; }
                return framework;
            }
            var xml = ResourceRegistry.LoadXml(layoutId, "layout");
            if (xml.Name.LocalName == "merge")
            {
                if (root == null) throw new InflateException("<merge /> needs a root ViewGroup");
                foreach (var child in xml.Elements()) AddChild(context, root, child);
                return root;
            }
            var view = Create(context, xml);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        // android.R.layout.simple_list_item_1 / simple_list_item_2 / simple_spinner_item
        static View Framework(Context context, int layoutId)
        {
            // These framework layouts become bare TextViews with the text1 and text2 ids, without
            // the styling the real layouts carry.
            if (layoutId == Android.Resource.Layout.SimpleSpinnerItem || layoutId == Android.Resource.Layout.SimpleListItem1)
                return new Widget.TextView(context) { Id = Android.Resource.Id.Text1 };
            if (layoutId == Android.Resource.Layout.SimpleListItem2)
            {
                var layout = new Widget.LinearLayout(context) { Orientation = Widget.Orientation.Vertical };
                layout.AddView(new Widget.TextView(context) { Id = Android.Resource.Id.Text1 });
                layout.AddView(new Widget.TextView(context) { Id = Android.Resource.Id.Text2 });
                return layout;
            }
            return null;
        }

        static void AddChild(Context context, ViewGroup parent, XElement e)
        {
            if (e.Name.LocalName == "include")
            {
                var layout = ResourceRegistry.Resolve((string)e.Attribute("layout"));
                var included = Inflate(context, layout, parent, false);
                var id = (string)e.Attribute(ResourceRegistry.AndroidNs + "id");
                // Only the include's android:id carries over; its layout_ attributes, which
                // Android applies to the included root, are ignored here.
                if (id != null) included.Id = ResourceRegistry.Resolve(id);
                parent.AddView(included);
                return;
            }
            // Android gives focus to the parent here; this stub drops the element.
            if (e.Name.LocalName == "requestFocus") return;
            parent.AddView(Create(context, e));
        }

        static View Create(Context context, XElement e)
        {
            var attrs = new XmlAttributeSet(e);
            var tag = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
            View view;
            if (tag == "fragment")
                view = new Widget.FrameLayout(context);
            else
            {
                var type = FindViewType(tag) ?? throw new InflateException("Binary XML: Error inflating class " + tag);
                var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                try
                {
                    view = ctor != null ? (View)ctor.Invoke(new object[] { context, attrs })
                        : (View)Activator.CreateInstance(type, context);
                }
                catch (TargetInvocationException ex) { throw new InflateException("Error inflating class " + tag + ": " + ex.InnerException?.Message); }
            }
            view.ApplyAttributes(attrs);
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) AddChild(context, group, child);
            return view;
        }

        static Type FindViewType(string tag)
        {
            lock (typeof(LayoutBuilder))
            {
                if (viewTypes == null)
                {
                    viewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    // The stand-in's own views first, then app views (custom views are named by their full name).
                    foreach (var t in typeof(View).Assembly.GetTypes().Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic))
                        if (!viewTypes.ContainsKey(t.Name)) viewTypes[t.Name] = t;
                }
                if (viewTypes.TryGetValue(tag, out var found)) return found;
                var simple = tag.Substring(tag.LastIndexOf('.') + 1);
                var match = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != typeof(View).Assembly).SelectMany(AndroidHost.SafeTypes)
                    .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
                    .OrderByDescending(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                    .FirstOrDefault(t => t.Name == simple);
                if (match == null && viewTypes.TryGetValue(simple, out var byName)) match = byName;
                if (match != null) viewTypes[tag] = match;
                return match;
            }
        }

        /// <summary>Fills a menu from res/menu XML (items, groups and sub-menus flattened).</summary>
        internal static void InflateMenu(Context context, int menuId, IMenu menu) => InflateMenu(context, ResourceRegistry.LoadXml(menuId, "menu"), menu);

        /// <summary>Adds the menu element's items (also those in groups); an item's own &lt;menu&gt; becomes its sub-menu.</summary>
        static void InflateMenu(Context context, XElement menuElement, IMenu menu)
        {
            foreach (var item in menuElement.Elements().SelectMany(e => e.Name.LocalName == "group" ? e.Elements("item") : new[] { e }).Where(e => e.Name.LocalName == "item"))
            {
                var a = new XmlAttributeSet(item);
                var group = ResourceRegistry.Resolve((string)item.Parent.Attribute(ResourceRegistry.AndroidNs + "id"));
                // Each item gets order 0, so orderInCategory and showAsAction are ignored. A
                // group's visible, enabled and checkableBehavior attributes are not applied
                // either, unlike Android's MenuInflater.
                var added = (MenuItem)menu.Add(item.Parent.Name.LocalName == "group" ? group : 0, ResourceRegistry.Resolve(a.Android("id")), 0, ResourceRegistry.Text(a.Android("title")));
                added.IsVisible = a.Android("visible") != "false";
                added.IsEnabled = a.Android("enabled") != "false";
                added.SetCheckable(a.Android("checkable") == "true");
                added.SetChecked(a.Android("checked") == "true");
                added.SetIcon(ResourceRegistry.Resolve(a.Android("icon")));
                var actionLayout = ResourceRegistry.Resolve((string)item.Attributes().FirstOrDefault(x => x.Name.LocalName == "actionLayout"));
                if (actionLayout != 0) added.ActionView = Inflate(context, actionLayout, null, false);
                var sub = item.Element("menu");
                if (sub != null)
                {
                    added.SubMenu = new Menu();
                    InflateMenu(context, sub, added.SubMenu);
                }
            }
        }
    }
}
