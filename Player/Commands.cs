// The typed commands that stand for the player's taps and typing: call, type, wait, show, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    public static class Commands
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        /// <summary>Runs one command line; false when it is quit.</summary>
        public static bool Run(string line)
        {
            // Splits on whitespace. A double-quoted word may hold spaces and backslash escapes,
            // which are unescaped. Example: call A B "x y" gives call, A, B and x y.
            var words = Regex.Matches(line, "\"((?:\\\\.|[^\"\\\\])*)\"|\\S+").Select(m => m.Groups[1].Success ? Regex.Unescape(m.Groups[1].Value) : m.Value).ToArray();
            // Blank lines and lines starting with # do nothing and keep the loop going.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            try
            {
                switch (words[0])
                {
                    case "quit": return false;
                    // A wait with no number waits one second. The number always takes a dot as
                    // decimal mark, whatever the locale.
                    case "wait": Wait(words.Length > 1 ? double.Parse(words[1], CultureInfo.InvariantCulture) : 1); break;
                    case "call" when words.Length >= 3: Call(words[1], words[2], words.Skip(3).ToArray()); break;
                    // The text is the raw rest of the line after the path, so unquoted spaces
                    // survive. Text starting with a quote uses the parsed second word instead.
                    // Example: type Login.m_name Ann Lee sets "Ann Lee".
                    case "type" when words.Length >= 2: Type(words[1], line.TrimStart().Substring(5).TrimStart().Substring(words[1].Length).TrimStart() is var text && text.StartsWith("\"") ? words[2] : text); break;
                    case "show" when words.Length >= 2: Show(words[1]); break;
                    // Unknown commands, and known ones with too few words, print the usage.
                    default: Console.WriteLine("Commands: call <Component> <Method> [args…] | type <Component>.<field> <text> | wait <seconds> | show <Component> | quit"); break;
                }
            }
            catch (TargetInvocationException e) { Console.WriteLine("Exception: " + e.InnerException); }
            catch (Exception e) { Console.WriteLine("Command failed: " + e.Message); }
            return true;
        }

        /// <summary>Lets frames run for that many seconds of real time, about 30 a second.</summary>
        public static void Wait(double seconds)
        {
            var clock = Stopwatch.StartNew();
            // Sleeps 33 ms before each frame, so slow frames give fewer than 30 a second. A quit
            // request ends the wait early.
            while (clock.Elapsed.TotalSeconds < seconds && !Application.quitRequested) { Thread.Sleep(33); Scene.Frame(); }
        }

        /// <summary>"Component" or "Component.field.list[i]…": the stage's component (or object of that name), then its members and items.</summary>
        public static object Resolve(string path)
        {
            var parts = path.Split('.');
            // A registered component is tried first; only when none matches is the name looked up
            // as a GameObject.
            object o = (object)Scene.Find(parts[0]) ?? GameObject.Find(parts[0]);
            foreach (var part in parts.Skip(1))
            {
                var m = Regex.Match(part, @"^(\w+)(?:\[(\d+)\])?$");
                string name = m.Groups[1].Value;
                // A null part along the way stops the walk and ends in the ArgumentException
                // below.
                if (o == null) break;
                FieldInfo f = null;
                // Walks the base types by hand because GetField never returns a base class's
                // private fields.
                for (var t = o.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(name, All);
                // With no field of that name, a property is tried; finding neither gives null.
                o = f != null ? f.GetValue(o) : o.GetType().GetProperty(name, All)?.GetValue(o);
                // An index applies only to IList values, and an out-of-range one throws. On any
                // other value it is ignored.
                if (m.Groups[2].Success && o is IList l) o = l[int.Parse(m.Groups[2].Value)];
            }
            if (o == null) throw new ArgumentException("No " + path + " in the scene");
            return o;
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            // Enum names match without regard to case.
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(Vector2) || t == typeof(Vector3)) // "x,y[,z]"
            {
                var v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                // A Vector3 given two numbers gets z 0.
                return t == typeof(Vector2) ? new Vector2(v[0], v[1]) : (object)new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            }
            // Any other non-primitive type, such as a component, is taken as a path and resolved
            // in the scene.
            if (!t.IsPrimitive) return Resolve(s);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        /// <summary>What a button wired to that method does: calls it on the stage's component (or the type's static method); a hidden one is out of reach.</summary>
        public static void Call(string target, string method, params string[] args)
        {
            // A dotted target is always resolved as a path. A plain name that is not a registered
            // component leaves o null, so only that type's static methods can be called.
            object o = Scene.Find(target) != null || target.Contains('.') ? Resolve(target) : null;
            var type = o?.GetType() ?? Scene.FindType(target) ?? throw new ArgumentException("No " + target + " in the scene");
            // An inactive component refuses the call. Static calls and objects that are not
            // components are not checked.
            if (o is Component shown && !shown.gameObject.activeInHierarchy) { Console.WriteLine(target + " is hidden: a tap does not reach it"); return; }
            MethodInfo m = null;
            // Searches from the most derived type upward. The first method with that name and a
            // fitting argument count wins, so overloads with the same count are not told apart by
            // type.
            for (var t = type; m == null && t != null; t = t.BaseType) m = t.GetMethods(All).FirstOrDefault(x => x.Name == method && (o != null || x.IsStatic) && Fits(x, args.Length));
            if (m == null) throw new ArgumentException("No " + type.Name + "." + method + " taking " + args.Length + " arguments");
            var ps = m.GetParameters();
            // Missing trailing arguments take their declared default values.
            var values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var r = m.Invoke(m.IsStatic ? null : o, values);
            if (m.ReturnType != typeof(void)) Console.WriteLine(type.Name + "." + method + " = " + Describe(r));
        }

        static bool Fits(MethodInfo m, int n)
        {
            var ps = m.GetParameters();
            // Fits when there are no more arguments than parameters and every parameter left out
            // is optional. Generic method definitions are never chosen.
            return !m.IsGenericMethodDefinition && n <= ps.Length && ps.Skip(n).All(p => p.IsOptional);
        }

        /// <summary>Typing into that UIInput.</summary>
        public static void Type(string path, string text)
        {
            if (!(Resolve(path) is UIInput input)) throw new ArgumentException(path + " is not a UIInput");
            input.value = text;
        }

        /// <summary>Prints what that component shows: its fields, then its object's other active children with their widgets.</summary>
        public static void Show(string path)
        {
            var o = Resolve(path);
            var c = o as Component ?? (o as GameObject)?.transform;
            Console.WriteLine(path + ": " + Describe(o));
            var seen = new HashSet<object>();
            // Fields are listed only for components other than Transform. The objects they point
            // at are remembered so the child listing leaves them out.
            if (!(o is Transform || o is GameObject))
                foreach (var f in Scene.Fields(o.GetType()))
                {
                    var v = f.GetValue(o);
                    // List fields are looked through so every referenced object is skipped below.
                    foreach (var x in v is IList l ? l.Cast<object>() : new[] { v }) if (x is Component xc) seen.Add(xc.gameObject); else if (x is GameObject xg) seen.Add(xg);
                    Console.WriteLine("  " + f.Name + " = " + Describe(v));
                }
            // Unity's bool conversion is false for a destroyed component, which then lists no
            // children.
            if (c) Children(c.transform, "  ", seen);
        }

        static void Children(Transform t, string path, HashSet<object> seen)
        {
            foreach (Transform ch in t)
            {
                // Inactive children and objects already shown as fields are skipped with their
                // whole subtree.
                if (!ch.gameObject.activeSelf || seen.Contains(ch.gameObject)) continue;
                string p = path + "/" + ch.name;
                // A child prints when it has a known widget or a component from outside the
                // engine's assembly. Its children are walked either way.
                var shown = ch.GetComponents<Component>().Where(x => Widget(x) != null || x.GetType().Assembly != typeof(GameObject).Assembly).ToArray();
                if (shown.Length > 0) Console.WriteLine(p.TrimStart() + ": " + string.Join(", ", shown.Select(Describe)));
                Children(ch, p, seen);
            }
        }

        // The number a number display (its own or its object's m_number) shows.
        static string Number(Component c)
        {
            // The component is checked first, then each component on its object. Only a public
            // m_number field is found.
            foreach (var x in c.GetComponents<Component>().Prepend(c))
                if (x.GetType().GetField("m_number") is FieldInfo n) return " " + n.GetValue(x);
            return "";
        }

        static string Widget(object o)
        {
            switch (o)
            {
                case UILabel l: return "label \"" + l.text + "\"";
                case UISprite s: return "sprite " + s.spriteName;
                case UITexture x: return "texture " + x.mainTexture?.name;
                case UIInput i: return "input \"" + i.value + "\"";
                case UIButton b: return "button " + (b.isEnabled ? "enabled" : "disabled");
                case UIToggle g: return "toggle " + g.value;
                case UISlider s: return "slider " + s.value;
                // Reads a field named m_Params by reflection, so the Animator type in use must
                // have one.
                case Animator a: return "animator " + string.Join(" ", ((IEnumerable)typeof(Animator).GetField("m_Params", All).GetValue(a)).Cast<object>());
                default: return null;
            }
        }

        /// <summary>One line for a value: widgets by what they show, objects by name and state, lists by their items.</summary>
        public static string Describe(object o)
        {
            switch (o)
            {
                case null: return "null";
                case string s: return "\"" + s + "\"";
                // A destroyed Unity object compares equal to null, so it is caught here before its
                // name is read.
                case Object u when !u: return "null (destroyed)";
                case GameObject g: return g.name + (g.activeInHierarchy ? " (active)" : " (inactive)");
                case Transform t: return Describe(t.gameObject);
                case Component c: return Widget(c) ?? c.GetType().Name + Number(c) + (c.gameObject.activeInHierarchy ? "" : " (inactive)");
                // At most the first 20 items are shown. Dictionaries fall through to their type
                // name.
                case IEnumerable e when !(o is IDictionary): return "[" + string.Join(", ", e.Cast<object>().Take(20).Select(Describe)) + "]";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return o.GetType().IsPrimitive || o.GetType().IsEnum ? o.ToString() : o.GetType().Name;
            }
        }
    }
}
