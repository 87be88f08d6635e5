/*
 * Reads attribute metadata by reflection: XmlValue, Description and Browsable. The enum methods
 * find the field named by the value's ToString and read its attributes. The property methods reach
 * the property through a lambda, a type and name, or a PropertyInfo, and return the first
 * Description found. Missing members or attributes give null, empty or true rather than an
 * exception, except where noted.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Pelsalio.Shared.Helpers
{
    public static class AttributeHelper
    {
        /// <summary>
        /// Marks an enum or member with a single string, which GetXmlValueByEnumValue reads back.
        /// </summary>
        [AttributeUsage(
            AttributeTargets.Enum |
            AttributeTargets.Property |
            AttributeTargets.Field,
            AllowMultiple = false)]
        public class XmlValueAttribute : Attribute
        {
            public XmlValueAttribute(string value)
            {
                Value = value;
            }

            public string Value { get; private set; }
        }

        public static string GetXmlValueByEnumValue<T>(T enumValue)
        {
            // A value with no named member finds nothing here, so the method returns null.
            // Examples are an undefined number, whose ToString gives "5", or a combination of
            // flags, which gives "A, B".
            var memberInfo = typeof(T).GetMember(enumValue.ToString()).FirstOrDefault();

            if (memberInfo != null)
            {
                var attribute =
                    (XmlValueAttribute)memberInfo.GetCustomAttributes(typeof(XmlValueAttribute), false)
                        .FirstOrDefault();

                if (attribute != null)
                    return attribute.Value;
            }

            return null;
        }

        public static string GetDescriptionByEnumValue<T>(T enumValue)
        {
            var memberInfo = typeof(T).GetMember(enumValue.ToString()).FirstOrDefault();

            if (memberInfo != null)
            {
                var attribute =
                    (DescriptionAttribute)memberInfo.GetCustomAttributes(typeof(DescriptionAttribute), false)
                        .FirstOrDefault();

                if (attribute != null)
                    return attribute.Description;
            }

            return null;
        }

        /// <summary>
        /// With no Browsable attribute the result is true, so unmarked values count as visible.
        /// </summary>
        public static bool GetBrowsableByEnumValue<T>(T enumValue)
        {
            var memberInfo = typeof(T).GetMember(enumValue.ToString()).FirstOrDefault();

            if (memberInfo != null)
            {
                var attribute =
                    (BrowsableAttribute[])memberInfo.GetCustomAttributes(typeof(BrowsableAttribute), false);

                if (attribute.Length > 0)
                    return attribute[0].Browsable;
            }

            return true;
        }

        /// <summary>
        /// Gets the attribute value
        /// </summary>
        /// <param name="property">property</param>
        /// <returns>attribute value</returns>
        /// <example>
        /// Sample:
        /// string descript = AttributeHelper.GetDescription&lt;MyClass, string&gt;(x => x.MyProperty);
        /// </example>
        public static string GetDescription<T, TRet>(Expression<Func<T, TRet>> property)
            where T : class
        {
            var result = string.Empty;
            // The lambda must be a direct member access such as x => x.Name. Any other body,
            // including a boxing conversion when TRet is object and the property is a value type,
            // makes this cast throw.
            var body = (MemberExpression)property.Body;

            var attributes =
                (DescriptionAttribute[])typeof(T).GetProperty(body.Member.Name).GetCustomAttributes(typeof(DescriptionAttribute), true);

            if (attributes.Length > 0)
                result = attributes[0].Description;

            return result;
        }

        /// <summary>
        /// Получить описание из ообъекта System.ComponentModel.DescriptionAttribute
        /// </summary>
        /// <param name="type">Тип объекта</param>
        /// <param name="propertyName">Имя свойства</param>
        /// <returns>Значение description</returns>
        public static string GetDescription(Type type, string propertyName)
        {
            if (type == null) throw new ArgumentNullException("type");

            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");

            var result = string.Empty;

            // Any failure here, such as an unknown property name making property null, is
            // swallowed, so the result is an empty string.
            try
            {
                var property = type.GetProperty(propertyName);

                var attributes =
                    (DescriptionAttribute[])property.GetCustomAttributes(typeof(DescriptionAttribute), true);

                if (attributes.Length > 0)
                    result = attributes[0].Description;
            }
            catch (Exception)
            {
                //  ignored
            }

            return result;
        }

        public static string GetDescription(PropertyInfo property, bool checkBrowsable = false)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            var result = String.Empty;

            // Attributes are scanned in order. A Browsable(false) returns an empty string at once,
            // even after a Description has been seen. Otherwise the last Description seen wins.
            if (checkBrowsable)
            {
                var attributes = property.GetCustomAttributes(true);
                foreach (var att in attributes)
                {
                    if (att is BrowsableAttribute)
                    { 
                        if (((BrowsableAttribute)att).Equals(BrowsableAttribute.No)) return string.Empty;                        
                    }
                    else if (att is DescriptionAttribute)
                        result = ((DescriptionAttribute)att).Description;
                                        
                }
            }
            else
            {
                var attributes =
                    (DescriptionAttribute[])property.GetCustomAttributes(typeof(DescriptionAttribute), true);

                if (attributes.Length > 0)
                    result = attributes[0].Description;

            }

            return result;
        }

        /// <summary>
        /// Despite the name, this returns public instance properties, including inherited ones, and
        /// no fields.
        /// </summary>
        public static PropertyInfo[] GetFields(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            PropertyInfo[] result = type.GetProperties
                (BindingFlags.Instance | BindingFlags.Public);
            return result;
        }
    }
}
