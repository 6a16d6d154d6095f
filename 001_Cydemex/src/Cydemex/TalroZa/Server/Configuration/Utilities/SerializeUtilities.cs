using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.Utilities
{
    internal static class SerializeUtilities
    {
        /// <summary>
        /// The object as XML; members marked [XmlIgnore] are left out.
        /// </summary>
        public static string Serialize(object value)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static object DeSerialize(string xml, Type type)
        {
            using (StringReader reader = new StringReader(xml))
                return new XmlSerializer(type).Deserialize(reader);
        }

        /// <summary>
        /// A new, detached object with the same scalar property values, such as an entity to hand
        /// to ApplyPropertyChanges.
        /// </summary>
        public static T Copy<T>(T source) where T : new()
        {
            T copy = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(decimal) || type == typeof(byte[])))
                    property.SetValue(copy, property.GetValue(source, null), null);
            }
            return copy;
        }
    }
}
