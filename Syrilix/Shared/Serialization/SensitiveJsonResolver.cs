using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Syrilix.Shared.Serialization
{
    /// <summary>
    /// Atributo declarativo para marcar campos o propiedades con información sensible.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SensitiveAttribute : Attribute
    {
        /// <summary>
        /// Máscara sustitutiva para redactar el cuerpo del campo cuando OmitProperty es false.
        /// </summary>
        public string Mask { get; init; } = "***REDACTED***";

        /// <summary>
        /// Si es verdadero, elimina por completo la propiedad de la salida JSON.
        /// Si es falso, la serializa empleando la máscara de texto.
        /// </summary>
        public bool OmitProperty { get; init; } = false;
    }

    /// <summary>
    /// Resolutor de tipos para System.Text.Json que intercepta, introspecciona y redacta propiedades con [Sensitive].
    /// </summary>
    public sealed class SensitiveDataResolver : DefaultJsonTypeInfoResolver
    {
        public static readonly SensitiveDataResolver Instance = new();

        public override JsonTypeInfo GetTypeInfo(Type type, JsonSerializerOptions options)
        {
            JsonTypeInfo typeInfo = base.GetTypeInfo(type, options);

            // Only object contracts have properties; collections, dictionaries and primitives pass
            // through untouched.
            if (typeInfo.Kind != JsonTypeInfoKind.Object)
            {
                return typeInfo;
            }

            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
            {
                JsonPropertyInfo property = typeInfo.Properties[i];

                SensitiveAttribute? sensitiveAttr = GetSensitiveAttribute(property);
                if (sensitiveAttr is not null)
                {
                    // The mask is a string and only fits string properties, so any other type is
                    // dropped even when OmitProperty is false.
                    if (sensitiveAttr.OmitProperty || property.PropertyType != typeof(string))
                    {
                        property.ShouldSerialize = static (_, _) => false;
                        continue;
                    }

                    // Copied to a local so the getter lambda captures the string, not the
                    // attribute.
                    string maskValue = sensitiveAttr.Mask;
                    Func<object, object?>? originalGetter = property.Get;

                    if (originalGetter is not null)
                    {
                        // Null stays null, so output still shows whether a value was set; any
                        // non-null value, even empty, becomes the mask.
                        property.Get = obj => originalGetter(obj) is null ? null : maskValue;
                    }
                }
            }

            return typeInfo;
        }

        private static SensitiveAttribute? GetSensitiveAttribute(JsonPropertyInfo property)
        {
            // The MemberInfo overload also searches inherited declarations.
            if (property.AttributeProvider is MemberInfo memberInfo)
            {
                return memberInfo.GetCustomAttribute<SensitiveAttribute>();
            }

            // Other attribute providers are queried generically and the first match is used.
            object[]? attributes = property.AttributeProvider?.GetCustomAttributes(typeof(SensitiveAttribute), inherit: true);
            return attributes is { Length: > 0 } ? attributes[0] as SensitiveAttribute : null;
        }
    }
}
