/*
 * Extension helpers that turn enum values into Description text, build display lists of values and
 * parse names back. Each reads the Description and Browsable attributes from the enum field whose
 * name matches the value's ToString. When no Description is present, the field name is used
 * instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Pelsalio.Shared.Helpers
{
    public static class EnumHelper
    {
        public static string GetDescription(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The value's name is the fallback result and is also the key used to find its field.
            string description = value.ToString();
            FieldInfo fieldInfo = value.GetType().GetField(description);
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
            {
                description = attributes[0].Description;
            }

            return description;
        }

        /// <summary>
        /// Values marked Browsable(false) are skipped. Each kept value is paired with its
        /// description, or with its name when it has no description.
        /// </summary>
        public static List<EnumValueHelper> ToList(this Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var list = new List<EnumValueHelper>();

            var values = Enum.GetValues(type);

            foreach (Enum enumItem in values)
            {
                string name = enumItem.ToString();
                FieldInfo fieldInfo = enumItem.GetType().GetField(name);
                BrowsableAttribute[] attributes = (BrowsableAttribute[])fieldInfo.GetCustomAttributes(typeof(BrowsableAttribute), false);

                if (attributes.Length == 0 || attributes[0].Browsable)
                {
                    list.Add(new EnumValueHelper
                    {
                        Key = enumItem,
                        Value = GetDescription(enumItem)
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// Values with no Description produce null items rather than being skipped. The list
        /// therefore always has one item per value, and callers must handle nulls.
        /// </summary>
        public static System.Collections.IList GetEnumValues(Type enumType)
        {
            return Enum.GetValues(enumType).Cast<Enum>().Select(value =>
            {
                var attributes = value.GetType().GetField(value.ToString())
                    .GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attributes != null)
                    return new Pair<string, Enum>(attributes.Description, value);

                return null;
            }).ToList();
        }

        /// <summary>
        /// Same lookup as GetDescription, but not an extension and with no null argument check.
        /// </summary>
        public static string GetEnumDescription(Enum val)
        {
            FieldInfo fi = val.GetType().GetField(val.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : val.ToString();
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name. It
        /// also accepts numeric strings.
        /// </summary>
        public static T FromString<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        public class EnumValueHelper
        {
            public Enum Key { get; set; }

            public string Value { get; set; }

            /// <summary>
            /// Unwraps the enum value, for example from a selected list item. A null obj throws.
            /// </summary>
            public static explicit operator Enum(EnumValueHelper obj)
            {
                return obj.Key;
            }
        }
    }
}
