using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The children a component's code finds by name, as the prefab would have them: the widgets of
    /// a generic view, found by alias (genericView.SetText("header"), GetSubView("tabs"),
    /// GetComponent&lt;Slider&gt;("progress")..., by the view's own code or by a presenter through
    /// gui.someView.genericView), the children found with transform.Find("A") (.Find("B")) or
    /// GetComponentInChild&lt;T&gt;("A"), and a child with T where the component's code asks
    /// GetComponentInChildren&lt;T&gt;() for one of the game's components (in a view's code), and
    /// the game's components its code takes from its own object with GetComponent&lt;T&gt;(). The names are the string
    /// constants the game's code passes to those calls (read from its compiled code); each missing
    /// one gets a blank child: a sub-view for GetSubView/IsolateSubView, an item with a text, an
    /// image and a button for other aliases, a plain object for a path, plus the component a typed
    /// lookup asks for (a slider, a toggle...).
    /// </summary>
    public static class UiItems
    {
        private static readonly Regex Name = new Regex("^[A-Za-z_][A-Za-z0-9_]{0,40}$");
        private static readonly Dictionary<short, OpCode> OpCodesByValue = typeof(OpCodes)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null))
            .ToDictionary(o => o.Value);
        private static readonly Assembly Game = typeof(UIGenericView).Assembly;
        private static Dictionary<Type, Lookups> table;

        private sealed class Lookups
        {
            public readonly Dictionary<string, HashSet<Type>> Aliases = new Dictionary<string, HashSet<Type>>();
            public readonly Dictionary<string, HashSet<Type>> Paths = new Dictionary<string, HashSet<Type>>();
            public readonly HashSet<Type> Children = new HashSet<Type>();
            public readonly HashSet<Type> Own = new HashSet<Type>();
        }

        private sealed class SubView
        {
        }

        /// <summary>Adds what the code of the tree's components looks up by name, in a few passes (new children have code too).</summary>
        public static GameObject FillTree(GameObject root)
        {
            var done = new HashSet<MonoBehaviour>();
            for (int pass = 0; pass < 3; pass++)
            {
                foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (component.GetType().Assembly == Game && done.Add(component)) Fill(component);
                }
            }

            return root;
        }

        private static void Fill(MonoBehaviour component)
        {
            var types = new List<Type>();
            for (var type = component.GetType(); type != null && type.Assembly == Game; type = type.BaseType)
            {
                types.Add(type.IsGenericType ? type.GetGenericTypeDefinition() : type);
            }

            foreach (var lookups in types.Select(t => Table.TryGetValue(t, out var l) ? l : null).Where(l => l != null))
            {
                foreach (var type in lookups.Own)
                {
                    if (component.GetComponent(type) == null) component.gameObject.AddComponent(type);
                }

                foreach (var pair in lookups.Paths) AddPath(component.transform, pair.Key, pair.Value);
                foreach (var type in lookups.Children)
                {
                    if (component.GetComponentInChildren(type, true) == null) AddPath(component.transform, type.Name, new HashSet<Type> { type });
                }

                if (component is UIGenericMonoBehaviour || component is UIGenericMonoBehaviourView) AddItems(component.gameObject, lookups.Aliases);
            }
        }

        private static void AddPath(Transform root, string path, IEnumerable<Type> components)
        {
            var at = root;
            foreach (var name in path.Split('/'))
            {
                at = at.Find(name) ?? Child(at, name);
            }

            foreach (var type in components)
            {
                if (at.GetComponent(type) == null) at.gameObject.AddComponent(type);
            }
        }

        private static void AddItems(GameObject view, Dictionary<string, HashSet<Type>> aliases)
        {
            if (view.GetComponent<UIGenericView>() == null)
            {
                // A nested view is found by its parent view under the same alias as the item.
                view.AddComponent<UIGenericView>().alias = view.GetComponent<UIGenericViewItem>()?.alias ?? view.name;
            }

            foreach (var pair in aliases)
            {
                if (Find(view.transform, pair.Key) != null) continue;
                var child = Child(view.transform, pair.Key).gameObject;
                if (pair.Value.Contains(typeof(SubView)))
                {
                    child.AddComponent<UIGenericView>().alias = pair.Key;
                    foreach (var type in pair.Value.Where(t => t != typeof(SubView))) child.AddComponent(type);
                    continue;
                }

                var image = child.AddComponent<Image>();
                child.AddComponent<Text>();
                child.AddComponent<Button>().targetGraphic = image;
                foreach (var type in pair.Value)
                {
                    if (child.GetComponent(type) == null) child.AddComponent(type);
                }

                (child.GetComponent<UIGenericViewItem>() ?? child.AddComponent<UIGenericViewItem>()).alias = pair.Key;
            }
        }

        private static Transform Child(Transform parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child.transform;
        }

        private static Transform Find(Transform view, string alias)
        {
            foreach (Transform child in view)
            {
                if (child.GetComponent<UIGenericViewItem>()?.alias == alias || child.GetComponent<UIGenericView>()?.alias == alias) return child;
            }

            return null;
        }

        // What every type of the game looks up, read once from its compiled code.
        private static Dictionary<Type, Lookups> Table
        {
            get
            {
                if (table != null) return table;
                table = new Dictionary<Type, Lookups>();
                const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                foreach (var type in Game.GetTypes())
                {
                    foreach (var method in type.GetMethods(all).Cast<MethodBase>().Concat(type.GetConstructors(all)))
                    {
                        Scan(method);
                    }
                }

                return table;
            }
        }

        private static Lookups Of(Type type)
        {
            if (!table.TryGetValue(type, out var lookups)) table[type] = lookups = new Lookups();
            return lookups;
        }

        // The type whose code it is: a lambda's or an iterator's code belongs to the type around it.
        private static Type Owner(MethodBase method)
        {
            var type = method.DeclaringType;
            while (type.DeclaringType != null && (type.IsDefined(typeof(CompilerGeneratedAttribute), false) || type.Name.StartsWith("<", StringComparison.Ordinal)))
            {
                type = type.DeclaringType;
            }

            return type;
        }

        private static bool IsView(Type type)
        {
            return type != null && (typeof(UIGenericMonoBehaviour).IsAssignableFrom(type) || typeof(UIGenericMonoBehaviourView).IsAssignableFrom(type));
        }

        // Walks the method's IL: a string constant followed by a call of a UIGenericView method is an
        // alias (of the view whose genericView was taken last: this, a view a call returned, or the
        // view in the argument, local or field loaded just before), followed by Transform.Find (or
        // GetComponentInChild) a path.
        private static void Scan(MethodBase method)
        {
            byte[] il;
            try
            {
                il = method.GetMethodBody()?.GetILAsByteArray();
            }
            catch (Exception)
            {
                return;
            }

            if (il == null) return;
            var module = method.Module;
            var owner = Owner(method);
            Type[] typeArgs = method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null;
            Type[] methodArgs = method.IsGenericMethod ? method.GetGenericArguments() : null;
            string pending = null;
            string path = null;
            string subView = null;
            Type lastView = null;
            Type loadedView = null;
            string firstAfterView = null;
            Type viewOwner = owner;
            OpCode previous = OpCodes.Nop;
            for (int i = 0; i < il.Length;)
            {
                short value = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
                if (!OpCodesByValue.TryGetValue(value, out var op)) return;
                i += op.Size;
                int operand = i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0;
                Type loaded = Loaded(method, op, il, i, operand);
                if (op == OpCodes.Ldstr)
                {
                    string text = Resolve(() => module.ResolveString(operand));
                    pending = text != null && Name.IsMatch(text.Replace(' ', '_').Replace('/', '_')) ? text : null;
                    firstAfterView = firstAfterView ?? pending;
                }
                else if (op == OpCodes.Call || op == OpCodes.Callvirt)
                {
                    var called = Resolve(() => module.ResolveMethod(operand, typeArgs, methodArgs));
                    string found = null;
                    Type wanted = called != null && called.IsGenericMethod ? called.GetGenericArguments()[0] : null;
                    if (called == null)
                    {
                    }
                    else if (called.Name == "get_genericView")
                    {
                        // this.genericView is the view's own; x.genericView is of the view x returned.
                        viewOwner = previous == OpCodes.Ldarg_0 ? owner : lastView ?? loadedView ?? owner;
                        firstAfterView = null;
                    }
                    else if ((pending ?? firstAfterView) != null && called.DeclaringType == typeof(UIGenericView) && Name.IsMatch(pending ?? firstAfterView))
                    {
                        // The alias is the call's first argument: the first name after genericView
                        // when other calls (Loc.Get...) make the rest of the arguments.
                        AddAlias(Of(viewOwner).Aliases, pending ?? firstAfterView, called);
                    }
                    else if (pending != null && called.DeclaringType == typeof(Transform) && called.Name == "Find")
                    {
                        found = path != null ? path + "/" + pending : pending;
                        Add(Of(owner).Paths, found, null);
                    }
                    else if (pending != null && called.Name == "GetComponentInChild" && wanted != null)
                    {
                        Add(Of(owner).Paths, pending, wanted);
                    }
                    else if (path != null && called.Name == "GetComponent" && wanted != null && called.GetParameters().Length == 0)
                    {
                        Add(Of(owner).Paths, path, wanted);
                    }
                    else if (subView != null && called.Name == "GetComponent" && wanted != null && called.GetParameters().Length == 0)
                    {
                        // GetSubView("a").GetComponent<T>(): the sub-view carries T.
                        Add(Of(viewOwner).Aliases, subView, wanted);
                    }
                    else if (previous == OpCodes.Ldarg_0 && called.Name == "GetComponent" && wanted != null && wanted.Assembly == Game && IsComponent(wanted) && called.GetParameters().Length == 0)
                    {
                        // this.GetComponent<T>(): the object carries T beside the component.
                        Of(owner).Own.Add(wanted);
                    }
                    else if (called.Name == "GetComponentInChildren" && wanted != null && wanted.Assembly == Game && IsComponent(wanted) && IsView(owner))
                    {
                        Of(owner).Children.Add(wanted);
                    }

                    subView = pending != null && called?.DeclaringType == typeof(UIGenericView) && (called.Name == "GetSubView" || called.Name == "IsolateSubView") ? pending : subView;
                    if (called?.DeclaringType == typeof(UIGenericView)) firstAfterView = null;
                    lastView = called is MethodInfo info && IsView(info.ReturnType) ? info.ReturnType : null;
                    pending = null;
                    path = found;
                    previous = op;
                    loadedView = null;
                    i += OperandSize(op, il, i);
                    continue;
                }

                if (op != OpCodes.Ldstr) path = null;
                previous = op;
                loadedView = IsView(loaded) && !loaded.IsAbstract && loaded != typeof(UIGenericMonoBehaviour) ? loaded : null;
                i += OperandSize(op, il, i);
            }
        }

        // The type of the argument, local or field the instruction loads (x.genericView takes x's view).
        private static Type Loaded(MethodBase method, OpCode op, byte[] il, int at, int operand)
        {
            int arg = op == OpCodes.Ldarg_1 ? 1 : op == OpCodes.Ldarg_2 ? 2 : op == OpCodes.Ldarg_3 ? 3 : op == OpCodes.Ldarg_S ? il[at] : -1;
            if (arg >= 0)
            {
                var parameters = method.GetParameters();
                int index = method.IsStatic ? arg : arg - 1;
                return index >= 0 && index < parameters.Length ? parameters[index].ParameterType : null;
            }

            int local = op == OpCodes.Ldloc_0 ? 0 : op == OpCodes.Ldloc_1 ? 1 : op == OpCodes.Ldloc_2 ? 2 : op == OpCodes.Ldloc_3 ? 3 : op == OpCodes.Ldloc_S ? il[at] : -1;
            if (local >= 0)
            {
                var locals = Resolve(() => method.GetMethodBody()?.LocalVariables);
                return locals != null && local < locals.Count ? locals[local].LocalType : null;
            }

            if (op == OpCodes.Ldfld) return Resolve(() => method.Module.ResolveField(operand, method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null, method.IsGenericMethod ? method.GetGenericArguments() : null))?.FieldType;
            return null;
        }

        private static bool IsComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.ContainsGenericParameters && !type.IsAbstract && !type.IsInterface && type != typeof(Transform) && type != typeof(RectTransform);
        }

        private static void Add(Dictionary<string, HashSet<Type>> names, string name, Type wanted)
        {
            if (!names.TryGetValue(name, out var types)) names[name] = types = new HashSet<Type>();
            if (wanted != null && IsComponent(wanted)) types.Add(wanted);
        }

        private static void AddAlias(Dictionary<string, HashSet<Type>> aliases, string alias, MethodBase called)
        {
            switch (called.Name)
            {
                case "GetSubView":
                case "IsolateSubView":
                    Add(aliases, alias, null);
                    aliases[alias].Add(typeof(SubView));
                    break;
                case "SetSliderValue":
                    Add(aliases, alias, typeof(Slider));
                    break;
                case "SetToggleCallback":
                case "ResetToggleCallback":
                case "SetToggelOn":
                    Add(aliases, alias, typeof(Toggle));
                    break;
                case "GetComponent":
                case "GetComponentInChildren":
                    Add(aliases, alias, called.IsGenericMethod ? called.GetGenericArguments()[0] : null);
                    break;
                default:
                    Add(aliases, alias, null);
                    break;
            }
        }

        private static T Resolve<T>(Func<T> resolve) where T : class
        {
            try
            {
                return resolve();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static int OperandSize(OpCode op, byte[] il, int at)
        {
            switch (op.OperandType)
            {
                case OperandType.InlineNone:
                    return 0;
                case OperandType.ShortInlineBrTarget:
                case OperandType.ShortInlineI:
                case OperandType.ShortInlineVar:
                    return 1;
                case OperandType.InlineVar:
                    return 2;
                case OperandType.InlineI8:
                case OperandType.InlineR:
                    return 8;
                case OperandType.InlineSwitch:
                    return 4 + 4 * BitConverter.ToInt32(il, at);
                default:
                    return 4;
            }
        }
    }
}
