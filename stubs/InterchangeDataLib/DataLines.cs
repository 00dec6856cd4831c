// Part of the InterchangeDataLib stand-in, for the CustomPrinterLib and CustomViewLib stand-ins:
// what any of the data objects holds, as plain text lines. Each header value is a "name: value"
// line; each list (Legs, Imps, ...) a "name:" line followed by one indented line per item.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace InterchangeDataLib
{
    public static class DataLines
    {
        public static List<string> Of(object data)
        {
            List<string> lines = new List<string>();
            if (data != null) Add(lines, data, "");
            return lines;
        }

        private static void Add(List<string> lines, object data, string indent)
        {
            FieldInfo[] fields = data.GetType().GetFields().OrderBy(f => f.MetadataToken).ToArray();
            if (indent != "")
                lines.Add(indent + string.Join("; ", fields.Where(f => !(f.GetValue(data) is IList)).Select(f => f.Name + "=" + Text(f.GetValue(data)))));
            foreach (FieldInfo f in fields)
            {
                object value = f.GetValue(data);
                if (value == null || value is byte[]) continue;
                if (value is IList)
                {
                    if (((IList)value).Count == 0) continue;
                    lines.Add(indent + f.Name + ":");
                    foreach (object item in (IList)value) Add(lines, item, indent + "  ");
                }
                else if (indent == "")
                    lines.Add(f.Name + ": " + Text(value));
            }
        }

        private static string Text(object value)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
