/*
 * Lets callers ignore, rename or attach a converter to individual properties of given types
 * without attributes. It keeps three per-type rule maps that CreateProperty consults while
 * Json.NET builds each contract. Rules are looked up by the declaring type, so a rule set on a
 * subclass does not reach inherited properties. DefaultContractResolver caches contracts, so all
 * rules should be registered before the resolver first handles a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Bellanex.JsonSerializer
{
    /// <inheritdoc cref="DefaultContractResolver" />
    /// <summary>
    ///     Provides the filter ability for json attribute serialization.
    /// </summary>
    public class RewritePropertySerializerContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Keyed by type, then by the JSON property name as produced by the base resolver.
        /// </summary>
        private readonly Dictionary<Type, HashSet<string>> _Ignores;
        private readonly Dictionary<Type, Dictionary<string, string>> _Renames;
        private readonly Dictionary<Type, Dictionary<string, JsonConverter>> _Converters;

        public RewritePropertySerializerContractResolver()
        {
            _Ignores = new Dictionary<Type, HashSet<string>>();
            _Renames = new Dictionary<Type, Dictionary<string, string>>();
            _Converters = new Dictionary<Type, Dictionary<string, JsonConverter>>();
        }

        /// <summary>
        ///     Mark a type's property to be excluded from serialization output.
        /// </summary>
        /// <param name="type">Target type.</param>
        /// <param name="jsonPropertyNames">Property's Json name.</param>
        public void IgnoreProperty(Type type, params string[] jsonPropertyNames)
        {
            // Repeated calls for the same type add to one set, and duplicate names collapse.
            if (!_Ignores.ContainsKey(type))
                _Ignores[type] = new HashSet<string>();

            foreach (var prop in jsonPropertyNames) _Ignores[type].Add(prop);
        }

        /// <summary>
        ///     Mark a type's property to been renamed when serialization.
        /// </summary>
        /// <param name="type">Target type.</param>
        /// <param name="propertyName">The property name which are defined on the target type.</param>
        /// <param name="newJsonPropertyName">The property name which will been displayed in json.</param>
        public void RenameProperty(Type type, string propertyName, string newJsonPropertyName)
        {
            if (!_Renames.ContainsKey(type))
                _Renames[type] = new Dictionary<string, string>();

            // A later rename of the same property replaces the earlier one.
            _Renames[type][propertyName] = newJsonPropertyName;
        }

        public void ConvertProperty(Type type, JsonConverter converter, params string[] jsonPropertyNames)
        {
            if (!_Converters.ContainsKey(type))
                _Converters[type] = new Dictionary<string, JsonConverter>();

            // Every listed name shares the one converter instance, and a later call overrides an
            // earlier converter for the same name.
            foreach (var prop in jsonPropertyNames) _Converters[type][prop] = converter;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var prop = base.CreateProperty(member, memberSerialization);

            // The ignore check uses the name before any rename is applied.
            if (IsIgnored(prop.DeclaringType, prop.PropertyName))
            {
                prop.ShouldSerialize = _ => false;
                // Ignored also keeps the property out of deserialization, not just out of the
                // output.
                prop.Ignored = true;
            }

            if (IsRenamed(prop.DeclaringType, prop.PropertyName, out var newJsonPropertyName))
                prop.PropertyName = newJsonPropertyName;

            // This runs after the rename, so a renamed property needs its converter registered
            // under the new name, e.g. rename Name to n, then call ConvertProperty(type,
            // converter, "n").
            if (HasConverter(prop.DeclaringType, prop.PropertyName, out var _Converter)) prop.Converter = _Converter;

            return prop;
        }

        private bool IsIgnored(Type type, string jsonPropertyName)
        {
            if (!_Ignores.ContainsKey(type))
                return false;

            return _Ignores[type].Contains(jsonPropertyName);
        }

        private bool IsRenamed(Type type, string jsonPropertyName, out string newJsonPropertyName)
        {
            if (!_Renames.TryGetValue(type, out var renames) ||
                !renames.TryGetValue(jsonPropertyName, out newJsonPropertyName))
            {
                // The out value must be assigned on every path, including when the type has no
                // renames and the second lookup never ran.
                newJsonPropertyName = null;
                return false;
            }

            return true;
        }

        private bool HasConverter(Type type, string jsonPropertyName, out JsonConverter converter)
        {
            if (!_Converters.ContainsKey(type) || !_Converters[type].ContainsKey(jsonPropertyName))
            {
                converter = null;
                return false;
            }

            converter = _Converters[type][jsonPropertyName];
            return true;
        }
    }
}
