// Stand-in for Mono.Android's Android.Content.Res namespace (android.content.res): Resources reading
// the app's own values files, AssetManager reading its Assets folder, and ResourceLookup, the id/name
// mapping through the app's Resource class that the layout and menu inflaters use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 360 by 640 dp in this stub, where Android reports the current screen.
        /// </summary>
        public int ScreenWidthDp { get; set; } = 360;
        public int ScreenHeightDp { get; set; } = 640;
    }
}

namespace Android.Content.Res
{
    /// <summary>Maps resource ids to names and back through the app's Resource class, and finds the resource files.</summary>
    public static class ResourceLookup
    {
        static readonly Dictionary<string, Dictionary<int, string>> byId = new Dictionary<string, Dictionary<int, string>>();
        static Dictionary<string, string> values;

        static Type ResourceClass
        {
            get
            {
                if (AndroidHost.ResourceClass != null) return AndroidHost.ResourceClass;
                var entry = Assembly.GetEntryAssembly();
                var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == entry ? 0 : 1);
                foreach (var assembly in assemblies)
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    var found = types.FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null);
                    if (found != null) return AndroidHost.ResourceClass = found;
                }
                return null;
            }
        }

        static Type Nested(string kind) => ResourceClass?.GetNestedType(kind);

        /// <summary>The name of a resource id of the given kind (Id, Layout, String ...), or null.</summary>
        public static string NameOf(string kind, int id)
        {
            lock (byId)
            {
                if (!byId.TryGetValue(kind, out var map))
                {
                    map = new Dictionary<int, string>();
                    var type = Nested(kind);
                    if (type != null)
                        foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                            if (field.FieldType == typeof(int) && field.GetValue(null) is int value && !map.ContainsKey(value))
                                map[value] = field.Name;
                    byId[kind] = map;
                }
                return map.TryGetValue(id, out var name) ? name : null;
            }
        }

        /// <summary>The kind (Drawable, Color ...) under which the Resource class names the id, or null.</summary>
        public static string KindOf(int id) => ResourceClass?.GetNestedTypes().Select(t => t.Name).FirstOrDefault(kind => NameOf(kind, id) != null);

        /// <summary>The id of a named resource of the given kind, or 0.</summary>
        public static int IdOf(string kind, string name)
        {
            var field = Nested(kind)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field?.GetValue(null) is int value ? value : 0;
        }

        /// <summary>"@+id/x", "@id/x", "@string/x" ... → the Resource constant; 0 when not a reference or not found.</summary>
        public static int IdOfReference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@') return 0;
            var slash = reference.IndexOf('/');
            if (slash < 0) return 0;
            var kind = reference.Substring(1, slash - 1).TrimStart('+');
            var colon = kind.IndexOf(':');
            if (colon >= 0) kind = kind.Substring(colon + 1);
            var name = reference.Substring(slash + 1).Replace('.', '_');
            return IdOf(KindName(kind), name);
        }

        static string KindName(string kind) => kind == "dimen" ? "Dimension" : char.ToUpperInvariant(kind[0]) + kind.Substring(1);

        public static string ResourceDirectory
        {
            get
            {
                if (AndroidHost.ResourceDirectory != null) return AndroidHost.ResourceDirectory;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    var candidate = Path.Combine(start, "Resources");
                    if (Directory.Exists(candidate)) return AndroidHost.ResourceDirectory = candidate;
                }
                return null;
            }
        }

        public static string LayoutFile(int layoutId)
        {
            var name = NameOf("Layout", layoutId);
            var dir = ResourceDirectory;
            if (name == null || dir == null) return null;
            var path = Path.Combine(dir, "layout", name + ".xml");
            return File.Exists(path) ? path : null;
        }

        /// <summary>The text of a value resource ("string/app_name", "color/primary" ...) from the values folder.</summary>
        public static string Value(string kind, string name)
        {
            lock (byId)
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    var dir = ResourceDirectory == null ? null : Path.Combine(ResourceDirectory, "values");
                    if (dir != null && Directory.Exists(dir))
                        foreach (var file in Directory.GetFiles(dir, "*.xml"))
                            foreach (var element in XDocument.Load(file).Root.Elements())
                            {
                                var n = (string)element.Attribute("name");
                                var k = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                                if (n != null && k != null) values[k + "/" + n] = element.Value;
                            }
                }
            }
            return values.TryGetValue(kind + "/" + name, out var text) ? text : null;
        }

        /// <summary>Resolves a value that may be a reference such as "@string/x" to its text.</summary>
        public static string Resolve(string value)
        {
            for (var depth = 0; value != null && value.StartsWith("@") && value.Contains("/") && depth < 8; depth++)
            {
                var slash = value.IndexOf('/');
                var kind = value.Substring(1, slash - 1).TrimStart('+');
                var resolved = Value(kind, value.Substring(slash + 1));
                if (resolved == null) return value;
                value = resolved;
            }
            return value;
        }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public class Theme : Java.Lang.Object { }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }

        string Text(string kind, int id)
        {
            var name = ResourceLookup.NameOf(kind, id);
            var text = name == null ? null : ResourceLookup.Resolve(ResourceLookup.Value(kind == "Dimension" ? "dimen" : kind.ToLowerInvariant(), name));
            if (text == null) throw new NotFoundException($"{kind} resource 0x{id:x8}");
            return text;
        }

        public string GetString(int id) => Unescape(Text("String", id));

        /// <summary>
        /// Only %s and %d (optionally numbered) are turned into placeholders; other Java specifiers
        /// such as %.2f stay as literal text, where Android formats them.
        /// </summary>
        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            var format = GetString(id);
            var index = 0;
            // Java format specifiers (%s, %d, %1$s ...) become .NET placeholders.
            var net = System.Text.RegularExpressions.Regex.Replace(format.Replace("{", "{{").Replace("}", "}}"), @"%(?:(\d+)\$)?[sd]", m =>
                "{" + (m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : index++) + "}");
            return string.Format(CultureInfo.CurrentCulture, net, formatArgs.Select(a => (object)a?.ToString()).ToArray());
        }

        public string GetResourceTypeName(int resid) => ResourceLookup.KindOf(resid)?.ToLowerInvariant() ?? throw new NotFoundException($"Resource 0x{resid:x8}");

        /// <summary>
        /// Returns plain text, so any styling markup in the string resource is lost, unlike
        /// Android.
        /// </summary>
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));

        public string[] GetStringArray(int id)
        {
            var name = ResourceLookup.NameOf("Array", id);
            var dir = ResourceLookup.ResourceDirectory;
            if (name != null && dir != null && Directory.Exists(Path.Combine(dir, "values")))
                foreach (var file in Directory.GetFiles(Path.Combine(dir, "values"), "*.xml"))
                {
                    var element = XDocument.Load(file).Root.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("array") && (string)e.Attribute("name") == name);
                    if (element != null) return element.Elements("item").Select(i => Unescape(ResourceLookup.Resolve(i.Value))).ToArray();
                }
            throw new NotFoundException($"Array resource 0x{id:x8}");
        }

        public int GetColor(int id) => Android.Graphics.Color.ParseColor(Text("Color", id)).ToArgb();
        /// <summary>
        /// The theme is ignored here.
        /// </summary>
        public int GetColor(int id, Theme theme) => GetColor(id);

        /// <summary>
        /// Scales the leading number by Density whatever the unit, so px, sp and pt values differ
        /// from Android, which applies each unit's own factor.
        /// </summary>
        public float GetDimension(int id)
        {
            var text = Text("Dimension", id);
            var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.Parse(number, CultureInfo.InvariantCulture) * DisplayMetrics.Density;
        }

        /// <summary>
        /// Only rounds, where Android also makes any nonzero size at least one pixel.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetInteger(int id) => int.Parse(Text("Integer", id), CultureInfo.InvariantCulture);
        public bool GetBoolean(int id) => Text("Bool", id) == "true";

        /// <summary>
        /// Returns an empty Drawable for any id and never throws, unlike Android, which loads the
        /// resource or throws NotFoundException.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable();
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        /// <summary>
        /// Searches only the Id, Drawable and String kinds, where Android finds the entry name of
        /// any resource type.
        /// </summary>
        public string GetResourceEntryName(int id) =>
            ResourceLookup.NameOf("Id", id) ?? ResourceLookup.NameOf("Drawable", id) ?? ResourceLookup.NameOf("String", id) ?? throw new NotFoundException();

        /// <summary>
        /// Handles only \', \" and \n, fewer escapes than Android's resource compiler.
        /// </summary>
        static string Unescape(string text) => text?.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
    }

    /// <summary>Reads the app's Assets folder (by default "Assets" beside the Resources folder or in the working directory).</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        static string Root
        {
            get
            {
                if (AndroidHost.AssetsDirectory != null) return AndroidHost.AssetsDirectory;
                var res = ResourceLookup.ResourceDirectory;
                var candidates = new List<string>();
                if (res != null) candidates.Add(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(res)), "Assets"));
                candidates.Add(Path.Combine(Directory.GetCurrentDirectory(), "Assets"));
                candidates.Add(Path.Combine(AppContext.BaseDirectory, "Assets"));
                return AndroidHost.AssetsDirectory = candidates.FirstOrDefault(Directory.Exists) ?? candidates.Last();
            }
        }

        public Stream Open(string fileName)
        {
            var path = Path.Combine(Root, fileName);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }

        public string[] List(string path)
        {
            var dir = Path.Combine(Root, path ?? "");
            return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0];
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        /// <summary>
        /// The state sets are ignored; DefaultColor is always the first color, where Android uses
        /// the color paired with an empty state set.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors) { Colors = colors; }
        public int[] Colors { get; }
        public int DefaultColor => Colors != null && Colors.Length > 0 ? Colors[0] : 0;
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
    }
}
