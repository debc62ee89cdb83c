using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace CydaZo
{
    /// <summary>
    /// The tree of saved values: each cSaveItem is a named value, or a nested cSaveItems made by
    /// AddObject. A key written twice keeps the last value. A value read back as text (from the
    /// project's text form) is converted to the type asked for with the invariant culture.
    /// </summary>
    [Serializable]
    public class cSaveItems : List<cSaveItem>
    {
        public cSaveItem Find(string name)
        {
            return this.LastOrDefault(i => i.Name == name);
        }

        public void AddValue<T>(string name, T value)
        {
            RemoveAll(i => i.Name == name);
            Add(new cSaveItem(name, typeof(T).Name, value));
        }

        public void AddEnumValue(string name, string value)
        {
            AddValue(name, value);
        }

        public string GetEnumValue(string name, string defaultValue)
        {
            return GetValue(name, defaultValue);
        }

        public cSaveItems AddObject(string name)
        {
            var items = new cSaveItems();
            AddValue(name, items);
            return items;
        }

        /// <summary>
        /// Null when nothing is saved under the name, so each LoadObjectData keeps its defaults.
        /// </summary>
        public cSaveItems GetObjectItems(string name)
        {
            var item = Find(name);
            return item == null ? null : item.Value as cSaveItems;
        }

        public T GetValue<T>(string name, T defaultValue)
        {
            var item = Find(name);
            if (item == null || item.Value == null || item.Value is cSaveItems)
                return defaultValue;
            if (item.Value is T)
                return (T)item.Value;
            var text = item.Value as string;
            if (text != null)
                return (T)FromText(text, typeof(T));
            return (T)Convert.ChangeType(item.Value, typeof(T), CultureInfo.InvariantCulture);
        }

        static object FromText(string text, Type type)
        {
            var invariant = CultureInfo.InvariantCulture;
            var numbers = text.Split(new[] { ',', ';', ' ', '{', '}' }, StringSplitOptions.RemoveEmptyEntries);
            if (type == typeof(double[]))
                return numbers.Select(n => double.Parse(n, invariant)).ToArray();
            if (type == typeof(float[]))
                return numbers.Select(n => float.Parse(n, invariant)).ToArray();
            if (type == typeof(PointF))
                return new PointF(float.Parse(numbers[0], invariant), float.Parse(numbers[1], invariant));
            if (type == typeof(char))
                return text.Length > 0 ? text[0] : ' ';
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, invariant);
        }

        /// <summary>
        /// A value as the project's text form writes it: numbers with the invariant culture, arrays
        /// and points as comma-separated numbers.
        /// </summary>
        public static string ToText(object value)
        {
            var invariant = CultureInfo.InvariantCulture;
            if (value is PointF)
            {
                var p = (PointF)value;
                return p.X.ToString("R", invariant) + ", " + p.Y.ToString("R", invariant);
            }
            if (value is Array)
                return string.Join(", ", ((Array)value).Cast<IFormattable>().Select(v => v.ToString("R", invariant)));
            if (value is double || value is float)
                return ((IFormattable)value).ToString("R", invariant);
            return Convert.ToString(value, invariant);
        }
    }

    /// <summary>
    /// The root that Serializer writes and reads: the project's saved tree.
    /// </summary>
    [Serializable]
    public class ObjectToSerialize
    {
        public cSaveItems Items;

        public ObjectToSerialize(cSaveItems items)
        {
            Items = items;
        }
    }
}
