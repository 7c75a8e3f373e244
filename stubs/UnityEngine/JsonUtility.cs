// Part of the engine stand-in (UnityEngine): JsonUtility, Unity's field rules on top of Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Unity's JSON rules: only fields (public ones without [NonSerialized], others with
	/// [SerializeField], base classes included, base fields first), only of serializable types,
	/// enums as numbers, objects written by their declared type, no nulls for custom classes,
	/// strings, arrays or lists, and lists/arrays/objects replaced when read.
	/// </summary>
	public static class JsonUtility
	{
		private static readonly JsonSerializer s_Serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = UnityContractResolver.Instance,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			NullValueHandling = NullValueHandling.Include,
			DefaultValueHandling = DefaultValueHandling.Include,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			TypeNameHandling = TypeNameHandling.None,
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double,
			Culture = CultureInfo.InvariantCulture,
		});

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return string.Empty;
			Type type = obj.GetType();
			if (!UnitySerialization.IsObjectType(type)) return "{}";
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			using (JsonTextWriter writer = new JsonTextWriter(text))
			{
				writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
				writer.Indentation = 4;
				if (type.IsValueType) s_Serializer.Serialize(writer, obj);
				else new DeclaredTypeConverter(type).WriteJson(writer, obj, s_Serializer);
			}
			return text.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object obj = UnitySerialization.CreateDefault(type);
			Populate(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			if (string.IsNullOrEmpty(json)) return;
			Populate(json, objectToOverwrite);
		}

		private static void Populate(string json, object target)
		{
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					s_Serializer.Populate(reader, target);
				}
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}

	/// <summary>Which types and fields Unity's serializer handles.</summary>
	internal static class UnitySerialization
	{
		private static readonly ConcurrentDictionary<Type, bool> s_Serializable = new ConcurrentDictionary<Type, bool>();

		public static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		public static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			return IsList(t) ? t.GetGenericArguments()[0] : null;
		}

		private static bool IsFramework(Type t)
		{
			string ns = t.Namespace ?? string.Empty;
			return t.Assembly == typeof(object).Assembly || ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal)
				|| ns.StartsWith("Microsoft.", StringComparison.Ordinal) || ns.StartsWith("Newtonsoft.", StringComparison.Ordinal);
		}

		/// <summary>A [Serializable] class or struct of the game or of the engine (Vector3, Color...).</summary>
		public static bool IsCustom(Type t)
		{
			return (t.IsClass || (t.IsValueType && !t.IsPrimitive && !t.IsEnum)) && !t.IsAbstract && !t.IsArray
				&& !t.ContainsGenericParameters && t.IsDefined(typeof(SerializableAttribute), false) && !IsFramework(t)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		public static bool IsCustomClass(Type t) { return t.IsClass && IsCustom(t); }

		/// <summary>Types that are written as a JSON object at the top level.</summary>
		public static bool IsObjectType(Type t) { return IsCustom(t) || typeof(Object).IsAssignableFrom(t); }

		public static bool IsSerializable(Type t) { return s_Serializable.GetOrAdd(t, Compute); }

		private static bool Compute(Type t)
		{
			if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (t == typeof(string) || t.IsEnum) return true;
			Type element = ElementType(t);
			if (element != null)
			{
				if (t.IsArray && t.GetArrayRank() != 1) return false;
				return !element.IsArray && !IsList(element) && IsSerializable(element);
			}
			return IsCustom(t);
		}

		/// <summary>withReferences: also fields that refer to UnityEngine.Objects, which Instantiate copies and JSON leaves out.</summary>
		public static bool IsSerializedField(FieldInfo f, bool withReferences = false)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			// Unity's JsonUtility writes such an Object reference field as an object holding its
			// instanceID, not leaving it out.
			return IsSerializable(f.FieldType) || (withReferences && IsReference(f.FieldType));
		}

		private static bool IsReference(Type t)
		{
			Type element = ElementType(t);
			if (element != null) return (!t.IsArray || t.GetArrayRank() == 1) && typeof(Object).IsAssignableFrom(element);
			return typeof(Object).IsAssignableFrom(t);
		}

		/// <summary>True for UnityEngine.Object and the engine's own classes under it, whose fields are not data.</summary>
		public static bool IsEngineObjectBase(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t);
		}

		/// <summary>A new object as Unity makes one: by its parameterless constructor if it has one, else uninitialized.</summary>
		public static object CreateDefault(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>What Unity writes for a field value: "" for a null string, empty for a null array or list,
		/// a default object for a null custom class (also inside arrays and lists).</summary>
		public static object Fill(object value, Type t)
		{
			if (t == typeof(string)) return value ?? string.Empty;
			Type element = ElementType(t);
			if (element != null)
			{
				IList list = (IList)value;
				if (list == null) return t.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(t);
				if (!IsCustomClass(element) || !list.Contains(null)) return list;
				IList copy = t.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < list.Count; i++)
				{
					object item = list[i] ?? CreateDefault(element);
					if (t.IsArray) copy[i] = item; else copy.Add(item);
				}
				return copy;
			}
			if (value == null && IsCustomClass(t)) return CreateDefault(t);
			return value;
		}
	}

	internal sealed class UnityContractResolver : DefaultContractResolver
	{
		public static readonly UnityContractResolver Instance = new UnityContractResolver();

		private UnityContractResolver()
		{
			IgnoreSerializableInterface = true;
			IgnoreSerializableAttribute = true;
		}

		protected override JsonContract CreateContract(Type objectType)
		{
			if (UnitySerialization.IsObjectType(objectType)) return CreateObjectContract(objectType);
			return base.CreateContract(objectType);
		}

		protected override JsonObjectContract CreateObjectContract(Type objectType)
		{
			JsonObjectContract contract = base.CreateObjectContract(objectType);
			if (!objectType.IsValueType && !objectType.IsAbstract)
			{
				contract.DefaultCreator = () => UnitySerialization.CreateDefault(objectType);
				contract.DefaultCreatorNonPublic = false;
			}
			return contract;
		}

		protected override JsonArrayContract CreateArrayContract(Type objectType)
		{
			JsonArrayContract contract = base.CreateArrayContract(objectType);
			Type element = UnitySerialization.ElementType(objectType);
			if (element != null && UnitySerialization.IsCustomClass(element)) contract.ItemConverter = new DeclaredTypeConverter(element);
			return contract;
		}

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			List<Type> chain = new List<Type>();
			for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType)
				&& !UnitySerialization.IsEngineObjectBase(t); t = t.BaseType)
			{
				chain.Add(t);
			}
			chain.Reverse();
			HashSet<string> names = new HashSet<string>();
			List<MemberInfo> members = new List<MemberInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Since base classes come first, a derived field with the same name as a base
					// field is dropped and the base one kept, while Unity logs an error for a
					// field name serialized twice.
					if (UnitySerialization.IsSerializedField(f) && names.Add(f.Name)) members.Add(f);
				}
			}
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			FieldInfo field = (FieldInfo)member;
			property.PropertyName = field.Name;
			property.Readable = true;
			property.Writable = true;
			property.Ignored = false;
			property.ShouldSerialize = null;
			property.ValueProvider = new FillingValueProvider(property.ValueProvider, field.FieldType);
			if (UnitySerialization.IsCustomClass(field.FieldType)) property.Converter = new DeclaredTypeConverter(field.FieldType);
			return property;
		}

		private sealed class FillingValueProvider : IValueProvider
		{
			private readonly IValueProvider m_Inner;
			private readonly Type m_Type;

			public FillingValueProvider(IValueProvider inner, Type type) { m_Inner = inner; m_Type = type; }
			public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }
			public object GetValue(object target) { return UnitySerialization.Fill(m_Inner.GetValue(target), m_Type); }
		}
	}

	/// <summary>
	/// Writes a custom class by its declared type, as Unity does (no polymorphism), stopping at
	/// Unity's nesting depth limit. Reading is left to Newtonsoft.
	/// </summary>
	internal sealed class DeclaredTypeConverter : JsonConverter
	{
		private const int MaxDepth = 10;
		[ThreadStatic] private static int s_Depth;
		private readonly Type m_Type;

		public DeclaredTypeConverter(Type type) { m_Type = type; }

		public override bool CanRead { get { return false; } }
		public override bool CanConvert(Type objectType) { return m_Type.IsAssignableFrom(objectType); }
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			if (value != null && s_Depth <= MaxDepth)
			{
				s_Depth++;
				try
				{
					JsonObjectContract contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(m_Type);
					foreach (JsonProperty p in contract.Properties)
					{
						object v = p.ValueProvider.GetValue(value);
						writer.WritePropertyName(p.PropertyName);
						if (p.Converter != null) p.Converter.WriteJson(writer, v, serializer);
						else serializer.Serialize(writer, v);
					}
				}
				finally
				{
					s_Depth--;
				}
			}
			writer.WriteEndObject();
		}
	}
}
