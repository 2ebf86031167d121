// Stand-in for MonoMod.Utils' DynData and DynamicData (MonoMod is not served here): an object's
// fields and properties, private ones too, by reflection; a value set under a name the object has
// no member for is kept beside the object.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MonoMod.Utils
{
    public class DynamicData
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> kept = new();
        private readonly object target;

        public DynamicData(object obj) { target = obj; }
        public static DynamicData For(object obj) => new(obj);

        private MemberInfo Member(string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MemberInfo member = (MemberInfo)type.GetField(name, Members) ?? type.GetProperty(name, Members);
                if (member != null) return member;
            }
            return null;
        }

        public bool TryGet<T>(string name, out T value)
        {
            object found = null;
            bool has = true;
            switch (Member(name))
            {
                case FieldInfo field: found = field.GetValue(target); break;
                case PropertyInfo property: found = property.GetValue(target); break;
                default: has = kept.GetOrCreateValue(target).TryGetValue(name, out found); break;
            }
            value = has ? (T)found : default;
            return has;
        }

        public T Get<T>(string name)
        {
            TryGet(name, out T value);
            return value;
        }

        public void Set(string name, object value)
        {
            switch (Member(name))
            {
                case FieldInfo field: field.SetValue(target, value); break;
                case PropertyInfo property: property.SetValue(target, value); break;
                default: kept.GetOrCreateValue(target)[name] = value; break;
            }
        }
    }

    /// <summary>
    /// In MonoMod, DynData&lt;TTarget&gt; is a sealed class of its own rather than a subclass of
    /// DynamicData; in this stub it derives from DynamicData and uses the same member lookup and
    /// side storage.
    /// </summary>
    public class DynData<TTarget> : DynamicData where TTarget : class
    {
        public DynData(TTarget obj) : base(obj) { }
    }
}
