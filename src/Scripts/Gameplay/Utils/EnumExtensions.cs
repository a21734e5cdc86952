/*
 * Reads an attribute of type T from the enum member named like this value, returning null when
 * none is declared; inherited attributes are not searched.
 */
using System;
using System.Reflection;

namespace peldador.Utils
{
    public static class EnumExtensions
    {
        public static T GetAttribute<T> (this Enum value) where T : Attribute
        {
            Type type = value.GetType ();
            var memberInfo = type.GetMember (value.ToString ());
            var attributes = memberInfo [0].GetCustomAttributes (typeof(T), false);

            return (attributes.Length > 0) ? (T)attributes [0] : null;
        }
    }
}
