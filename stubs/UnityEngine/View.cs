// Stand-in for Unity's prefabs and the editor's inspector: the view loader, Instantiate's cloning and the field wiring.
//
// A view is a plain-text file Resources/<prefab path>.view describing one prefab as a tree, two spaces per level:
//
//   # comment
//   popup_1 layer=2DGUI                  an object: name (quoted if it has spaces), then options: inactive,
//     + Popup_1                          layer=NAME|N, tag=T, pos=x,y,z, scale=x,y,z; "+ Class" adds a component
//       title = "Notice"                 inspector values: strings (quoted, or the bare rest of the line),
//       count = 3                        numbers, true/false, enum names (A|B for flags), x,y[,z] vectors,
//       kind = OK                        r,g,b[,a] colours, null (stays empty), @name (an object of this view,
//       button = @Btn_OK                 or its component of the field's type), @name:Class (that component),
//       items = [2]                      [n] (an array or list of n), items[0] = ... (an element),
//       items[1] = @Row                  a.b = ... (a field of a nested [Serializable] value), res:path (a
//       icon = res:art/icon              Resources asset of the field's type).
//     Btn_OK                             a child object
//       + Animator                       Animator and Animation take clips: clip NAME LENGTH [loop]; the first
//         clip Idle 1.0 loop             one is the default (played on entering play; Animation.clip), and
//         clip Attack 0.5                events under a clip: event TIME METHOD [PARAMETER], sent to the object
//           event 0.4 AnimationDone_Attack   by name at that time of the clip.
//
// Components are made as listed (RequireComponent adds nothing here: list them all). Values the view does not give
// are what the serializer would give: the class's initial value, "" for a string, an empty array or list. Fields of
// Component or GameObject type (public or [SerializeField], not [HideInInspector]) that the view leaves empty are
// wired as an editor would, when the prefab is instantiated: to the object named like the field in the same view (its
// component of the field's type), else to such a component on the object itself or its parents or on a scene root
// object, else to a new child named after the field carrying that component; "field = null" keeps a field empty.
// Arrays stay empty unless the view gives a length; elements it does not give are wired to objects named field0,
// field1, ... in the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class View
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class Wiring { public FieldInfo field; public int index = -1; }
		sealed class Node { public int indent; public GameObject go; public Component comp; public AnimationClip clip; }

		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly ConditionalWeakTable<Component, List<Wiring>> wirings = new ConditionalWeakTable<Component, List<Wiring>>();
		static Dictionary<string, Type> typesByName;
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>The inactive template of the view at that Resources path (loaded once), or null if there is none.</summary>
		internal static GameObject Load(string path)
		{
			if (templates.TryGetValue(path, out GameObject t)) return t;
			string file = Path.Combine(Resources.Root, path + ".view");
			if (!File.Exists(file)) return null;
			t = Parse(File.ReadAllLines(file), path);
			templates[path] = t;
			return t;
		}

		// ---- parsing ----

		static GameObject Parse(string[] lines, string path)
		{
			var stack = new List<Node>();
			var refs = new List<(Component comp, string field, string value)>();
			var set = new Dictionary<Component, HashSet<string>>();
			GameObject root = null;
			for (int n = 0; n < lines.Length; n++)
			{
				string raw = lines[n].Replace("\t", "    ");
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int indent = raw.Length - raw.TrimStart().Length;
				while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
				Node top = stack.Count > 0 ? stack[stack.Count - 1] : null;
				string where = path + ".view:" + (n + 1) + ": ";
				try
				{
					if (top == null || top.go != null && !line.StartsWith("+ "))
					{
						if (top == null && root != null) throw new FormatException("a view has one root object");
						var go = ParseObject(line);
						if (top != null) { go.tr.parentTransform = top.go.tr; top.go.tr.children.Add(go.tr); }
						else root = go;
						stack.Add(new Node { indent = indent, go = go });
					}
					else if (top.go != null)
					{
						Type type = FindType(line.Substring(2).Trim());
						Component c = type == typeof(Transform) ? top.go.tr : Engine.CreateComponent(top.go, type);
						set[c] = new HashSet<string>();
						stack.Add(new Node { indent = indent, comp = c });
					}
					else if (top.comp != null && line.StartsWith("clip "))
					{
						List<string> p = Tokens(line);
						var clip = new AnimationClip { name = Unquote(p[1]), length = Num(p[2]), wrapMode = p.Contains("loop") ? WrapMode.Loop : WrapMode.Default };
						if (top.comp is Animator animator) animator.clips.Add(clip);
						else if (top.comp is Animation animation) { animation.clips.Add(clip); if (animation.clip == null) animation.clip = clip; }
						else throw new FormatException("clips belong to an Animator or Animation");
						stack.Add(new Node { indent = indent, clip = clip });
					}
					else if (top.clip != null && line.StartsWith("event "))
					{
						List<string> p = Tokens(line);
						object parameter = p.Count < 4 ? null : p[3].StartsWith("\"") ? Unquote(p[3])
							: int.TryParse(p[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : (object)Num(p[3]);
						top.clip.events.Add(new AnimationEvent { time = Num(p[1]), functionName = p[2], parameter = parameter });
					}
					else if (top.comp != null)
					{
						int eq = line.IndexOf(" = ", StringComparison.Ordinal);
						if (eq < 0) throw new FormatException("expected: field = value");
						string field = line.Substring(0, eq).Trim(), value = line.Substring(eq + 3).Trim();
						set[top.comp].Add(FieldName(field));
						if (value.StartsWith("@")) refs.Add((top.comp, field, value));
						else Assign(top.comp, field, value, null);
					}
					else throw new FormatException("unexpected line");
				}
				catch (Exception e) when (!(e is FormatException && e.Message.StartsWith(path)))
				{
					throw new FormatException(where + e.Message, e);
				}
			}
			if (root == null) throw new FormatException(path + ".view: no object");
			foreach (var r in refs)
			{
				try { Assign(r.comp, r.field, r.value, root); }
				catch (Exception e) { throw new FormatException(path + ".view: " + r.field + ": " + e.Message, e); }
			}
			foreach (var entry in set)
				if (!IsBuiltin(entry.Key.GetType())) Prepare(entry.Key, entry.Value);
			foreach (var entry in set) entry.Key.EngineCreated();
			return root;
		}

		static GameObject ParseObject(string line)
		{
			List<string> p = Tokens(line);
			var go = new GameObject(Unquote(p[0]), true);
			for (int i = 1; i < p.Count; i++)
			{
				string o = p[i];
				int eq = o.IndexOf('=');
				string key = eq < 0 ? o : o.Substring(0, eq), value = eq < 0 ? "" : Unquote(o.Substring(eq + 1));
				switch (key)
				{
					case "inactive": go.SetActive(false); break;
					case "layer": go.layer = int.TryParse(value, out int l) ? l : LayerMask.NameToLayer(value); break;
					case "tag": go.tag = value; break;
					case "pos": go.tr.localPosition = (Vector3)Convert(value, typeof(Vector3), null); break;
					case "scale": go.tr.localScale = (Vector3)Convert(value, typeof(Vector3), null); break;
					default: throw new FormatException("unknown option " + o);
				}
			}
			return go;
		}

		static List<string> Tokens(string line)
		{
			var list = new List<string>();
			int i = 0;
			while (i < line.Length)
			{
				if (line[i] == ' ') { i++; continue; }
				int start = i;
				bool quoted = false;
				while (i < line.Length && (quoted || line[i] != ' '))
				{
					if (line[i] == '\\' && quoted) i++;
					else if (line[i] == '"') quoted = !quoted;
					i++;
				}
				list.Add(line.Substring(start, Math.Min(i, line.Length) - start));
			}
			return list;
		}

		static string Unquote(string s)
		{
			if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
			var sb = new System.Text.StringBuilder();
			for (int i = 1; i < s.Length - 1; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length - 1)
				{
					c = s[++i];
					if (c == 'n') c = '\n'; else if (c == 't') c = '\t';
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static string FieldName(string path)
		{
			int end = path.IndexOfAny(new[] { '.', '[' });
			return end < 0 ? path : path.Substring(0, end);
		}

		internal static Type FindType(string name)
		{
			if (typesByName == null)
			{
				typesByName = new Dictionary<string, Type>();
				foreach (Type t in typeof(View).Assembly.GetTypes())
					if (typeof(Component).IsAssignableFrom(t))
					{
						typesByName[t.FullName] = t;
						if (!typesByName.ContainsKey(t.Name) || t.Namespace == null) typesByName[t.Name] = t;
					}
			}
			if (typesByName.TryGetValue(name, out Type type) && !type.IsAbstract) return type;
			throw new FormatException("no component class " + name);
		}

		/// <summary>Sets the value of a field path (a, a[2], a.b) on a component.</summary>
		static void Assign(Component comp, string path, string value, GameObject root)
		{
			object target = comp;
			string[] parts = path.Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];
				int index = -1, br = part.IndexOf('[');
				if (br >= 0) { index = int.Parse(part.Substring(br + 1, part.Length - br - 2)); part = part.Substring(0, br); }
				(Type type, Func<object> get, Action<object> put) = Member(target, part);
				bool last = i == parts.Length - 1;
				if (index < 0)
				{
					if (last) { put(Convert(value, type, root)); return; }
					object next = get();
					if (next == null) { next = Activator.CreateInstance(type); put(next); }
					target = next;
					continue;
				}
				var list = get() as IList ?? throw new FormatException(part + " has no length yet: give " + part + " = [n] first");
				Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				if (last) { list[index] = Convert(value, elem, root); return; }
				if (list[index] == null) list[index] = Activator.CreateInstance(elem);
				target = list[index];
			}
		}

		static (Type, Func<object>, Action<object>) Member(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				if (f != null && !f.IsStatic) return (f.FieldType, () => f.GetValue(target), v => f.SetValue(target, v));
				PropertyInfo p = t.GetProperty(name, Members);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
					return (p.PropertyType, () => p.GetValue(target), v => p.SetValue(target, v));
			}
			throw new FormatException(target.GetType().Name + " has no field " + name);
		}

		static object Convert(string value, Type type, GameObject root)
		{
			if (value == "null") return null;
			if (value.StartsWith("@"))
			{
				string name = value.Substring(1), cls = null;
				int colon = name.IndexOf(':');
				if (colon >= 0) { cls = name.Substring(colon + 1); name = name.Substring(0, colon); }
				GameObject go = FindInView(root, Unquote(name), false) ?? throw new FormatException("no object " + name + " in the view");
				if (type == typeof(GameObject)) return go;
				return go.GetComponent(cls != null ? FindType(cls) : type) ?? throw new FormatException(name + " has no " + (cls ?? type.Name));
			}
			if (value.StartsWith("res:")) return Resources.Load(value.Substring(4), type);
			if (value.StartsWith("[") && value.EndsWith("]") && (type.IsArray || typeof(IList).IsAssignableFrom(type)))
			{
				int n = int.Parse(value.Substring(1, value.Length - 2));
				Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = type.IsArray ? Array.CreateInstance(elem, n) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < n; i++)
				{
					object v = Blank(elem);
					if (type.IsArray) list[i] = v; else list.Add(v);
				}
				return list;
			}
			if (type == typeof(string)) return Unquote(value);
			if (type == typeof(bool)) return bool.Parse(value);
			if (type.IsEnum)
			{
				if (long.TryParse(value, out long num)) return Enum.ToObject(type, num);
				long bits = 0;
				foreach (string part in value.Split('|')) bits |= System.Convert.ToInt64(Enum.Parse(type, part.Trim()));
				return Enum.ToObject(type, bits);
			}
			if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
			{
				string[] p = value.Split(',');
				float F(int i, float d) => i < p.Length ? Num(p[i].Trim()) : d;
				if (type == typeof(Vector3)) return new Vector3(F(0, 0), F(1, 0), F(2, 0));
				if (type == typeof(Vector2)) return new Vector2(F(0, 0), F(1, 0));
				return new Color(F(0, 0), F(1, 0), F(2, 0), F(3, 1));
			}
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			throw new FormatException("cannot give a " + type.Name + " the value " + value);
		}

		static object Blank(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (SerializedClass(t)) return Activator.CreateInstance(t);
			return null;
		}

		static GameObject FindInView(GameObject go, string name, bool ignoreCase)
		{
			if (string.Equals(go.name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return go;
			foreach (Transform child in go.tr.children)
			{
				GameObject found = FindInView(child.go, name, ignoreCase);
				if (found != null) return found;
			}
			return null;
		}

		// ---- the serialized defaults and the wiring ----

		internal static bool IsBuiltin(Type t) => t.Namespace == "UnityEngine";

		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

		static bool SerializedClass(Type t) =>
			t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t)
			&& !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;

		static bool SerializedType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return IsBuiltin(t) || t.IsDefined(typeof(SerializableAttribute), false);
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializedType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializedType(t.GetGenericArguments()[0]);
			return SerializedClass(t);
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Members))
					if (Serialized(f) && SerializedType(f.FieldType)) yield return f;
		}

		static bool Wired(FieldInfo f) =>
			(f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && !f.IsDefined(typeof(HideInInspector));

		static bool WiredElements(FieldInfo f, out Type elem)
		{
			Type t = f.FieldType;
			elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			return elem != null && (elem == typeof(GameObject) || typeof(Component).IsAssignableFrom(elem)) && !f.IsDefined(typeof(HideInInspector));
		}

		/// <summary>Gives a component of a view what the editor's serializer would (no null strings, arrays or
		/// [Serializable] values) and notes the fields to wire at instantiation.</summary>
		static void Prepare(Component c, HashSet<string> given)
		{
			var list = new List<Wiring>();
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				object v = f.GetValue(c);
				if (v == null && !given.Contains(f.Name))
				{
					if (Wired(f)) { list.Add(new Wiring { field = f }); continue; }
					if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else f.SetValue(c, Blank(f.FieldType) ?? (typeof(IList).IsAssignableFrom(f.FieldType) ? Activator.CreateInstance(f.FieldType) : null));
				}
				else if (v is IList elements && given.Contains(f.Name) && WiredElements(f, out _))
				{
					for (int i = 0; i < elements.Count; i++)
						if (elements[i] == null) list.Add(new Wiring { field = f, index = i });
				}
			}
			if (list.Count > 0) wirings.AddOrUpdate(c, list);
		}

		/// <summary>Wires the empty Component and GameObject fields of every script under root (objects the host builds).</summary>
		internal static void WireTree(GameObject root, string[] keepEmpty)
		{
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
				if (!IsBuiltin(c.GetType())) WireEmpty(c, root, 0, keepEmpty);
		}

		static void WireEmpty(Component c, GameObject root, int depth, string[] keepEmpty)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
				if (Wired(f) && f.GetValue(c) == null && Array.IndexOf(keepEmpty, f.Name) < 0) Wire(c, new Wiring { field = f }, root, depth);
		}

		/// <summary>Wires the fields that a template's component left empty, on its clone.</summary>
		internal static void WireClone(Component template, Component clone, GameObject root)
		{
			if (!wirings.TryGetValue(template, out List<Wiring> list)) return;
			foreach (Wiring w in list) Wire(clone, w, root, 0);
		}

		static void Wire(Component c, Wiring w, GameObject root, int depth)
		{
			Type type = w.field.FieldType;
			string name = w.field.Name;
			IList elements = null;
			if (w.index >= 0)
			{
				elements = w.field.GetValue(c) as IList;
				if (elements == null || w.index >= elements.Count) return;
				type = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				name += w.index;
			}
			Object value = null;
			GameObject named = FindInView(root, name, false) ?? FindInView(root, name, true);
			if (named != null) value = Pick(named, type);
			if (value == null && w.index < 0 && type != typeof(GameObject) && type != typeof(Transform))
			{
				for (Transform t = c.go.tr; t != null && value == null; t = t.parentTransform)
					foreach (Component other in t.go.components)
						if (other != c && type.IsInstanceOfType(other) && !other.destroyed) { value = other; break; }
				if (value == null)
					foreach (GameObject r in Engine.Roots())
						if (r != root && (value = r.GetComponent(type)) != null) break;
			}
			if (value == null && depth < 3 && (type == typeof(GameObject) || !type.IsAbstract))
			{
				var child = new GameObject(name, c.go.isAsset);
				child.SetActive(false);
				child.tr.parentTransform = c.go.tr;
				c.go.tr.children.Add(child.tr);
				value = Pick(child, type);
				if (value is Component added && !IsBuiltin(added.GetType())) WireEmpty(added, root, depth + 1, Array.Empty<string>());
				child.SetActive(true);
			}
			if (elements != null) elements[w.index] = value; else w.field.SetValue(c, value);
		}

		static Object Pick(GameObject go, Type type)
		{
			if (type == typeof(GameObject)) return go;
			Component c = go.GetComponent(type);
			if (c == null && !type.IsAbstract) c = Engine.AddComponent(go, type);
			return c;
		}

		// ---- cloning ----

		/// <summary>Copies a component's fields to its clone as Unity's serializer would: public and [SerializeField]
		/// fields of serializable types (every field not [NonSerialized] of a built-in component), with references
		/// to objects of the cloned hierarchy going to their clones.</summary>
		internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool builtin = IsBuiltin(t);
				foreach (FieldInfo f in t.GetFields(Members))
				{
					if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (!builtin && !(Serialized(f) && SerializedType(f.FieldType))) continue;
					f.SetValue(to, Copy(f.GetValue(from), map, 0));
				}
			}
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case ValueType _: return v;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
					return na;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Copy(e, map, depth));
				return nl;
			}
			if (depth >= 7 || !SerializedClass(t)) return v;
			object copy = memberwiseClone.Invoke(v, null);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Members))
					if (!f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
