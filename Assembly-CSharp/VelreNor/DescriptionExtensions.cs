/*
 * Turns enum values into display text from their DescriptionAttribute entries and falls back to
 * the value's name. GetEnumDescriptions applies index 0 to every value of an enum type.
 */
using System;
using System.Linq;

namespace VelreNor
{
    public static class DescriptionExtensions
    {
        public static string ToDescription(this Enum value, int index = 0)
        {
            // A combined or undefined value has no matching field, so the name is returned; an
            // index past the attributes present throws.
            DescriptionAttribute[] attribute = value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            if (attribute == null || attribute.Length == 0)
            {
                return value.ToString();
            }
            return attribute[index].description;
        }

        public static string[] GetEnumDescriptions(this Type type)
        {
            return Enum.GetValues(type).Cast<Enum>().Select(enumValue => enumValue.ToDescription()).ToArray();
        }
    }
}
