/*
 * Turns comma-separated text into lists of objects by reflection. TableStream splits the text into
 * a header line and data rows. CsvTable looks up a cell by header name and parses it. Deserilizer
 * builds one instance per row and fills each public field whose name matches a header. Commas and,
 * inside list cells, semicolons are the only separators, and quotes get no special handling.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System;
using System.Globalization;

public class CsvSerialize
{
    public class TableStream
    {
        public List<CsvTable> tables = new List<CsvTable>();
        /// <summary>
        /// The first line is the header. Content must hold at least that line, since ReadLine
        /// returns null on empty text and the Split on it would throw. Empty lines are skipped, and
        /// every row shares the same keys list.
        /// </summary>
        public TableStream(string content)
        {
            StringReader sr = new StringReader(content);
            string header = sr.ReadLine();
            List<string> keys = new List<string>(header.Split(','));
            while (true)
            {
                string data = sr.ReadLine();
                if (data == null)
                    break;
                if (string.IsNullOrEmpty(data))
                    continue;

                CsvTable ct = new CsvTable();
                // A row may have fewer cells than the header; missing trailing cells read as empty
                // through GetValueByName.
                ct.v = new List<string>(data.Split(','));
                ct.k = keys;
                tables.Add(ct);
            }
        }
    }

   public class CsvTable
    {
        public List<string> v;
        public List<string> k;
        public List<string> t;

        #region Data get

        public void Content(string name, out string output)
        {
            output = GetValueByName(name);
        }
        /// <summary>
        /// On a failed parse the default is left, since TryParse sets its out argument to 0 or
        /// false when it fails. Ints parse with the current culture, but floats use the invariant
        /// culture, so "1.5" always reads as 1.5.
        /// </summary>
        public void Content(string name, out int output)
        {
            int.TryParse(GetValueByName(name), out output);
        }
        public void Content(string name, out float output)
        {
            float.TryParse(GetValueByName(name), NumberStyles.Float, CultureInfo.InvariantCulture, out output);
        }
        public void Content(string name, out bool output)
        {
            bool.TryParse(GetValueByName(name), out output);
        }

        /// <summary>
        /// List cells separate items with ';'. An empty cell still yields one item: a list holding
        /// "" here, or a single 0 or false in the typed overloads. For example, "4;x;6" read as
        /// List&lt;int&gt; gives [4, 0, 6].
        /// </summary>
        public void Content(string name, out List<string> output)
        {
            string[] values = GetValueByName(name).Split(';');
            List<string> result = new List<string>();
            for (int i = 0; i < values.Length; ++i)
            {
                result.Add(values[i]);
            }
            output = result;
        }
        public void Content(string name, out List<int> output)
        {
            string[] values = GetValueByName(name).Split(';');
            List<int> result = new List<int>();
            for (int i = 0; i < values.Length; ++i)
            {
                int value;
                int.TryParse(values[i], out value);
                result.Add(value);
            }
            output = result;
        }
        public void Content(string name, out List<float> output)
        {
            string[] values = GetValueByName(name).Split(';');
            List<float> result = new List<float>();
            for (int i = 0; i < values.Length; ++i)
            {
                float value;
                float.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                result.Add(value);
            }
            output = result;
        }
        public void Content(string name, out List<bool> output)
        {
            string[] values = GetValueByName(name).Split(';');
            List<bool> result = new List<bool>();
            for (int i = 0; i < values.Length; ++i)
            {
                bool value;
                bool.TryParse(values[i], out value);
                result.Add(value);
            }
            output = result;
        }
        #endregion

        /// <summary>
        /// The header match is exact and case-sensitive. An unknown column, a row too short to
        /// reach it, or a cell spelled "null" or "NULL" all give string.Empty, which the typed
        /// overloads then turn into their defaults.
        /// </summary>
        private string GetValueByName(string name)
        {
            int index = k.IndexOf(name);
            if (index != -1 && v.Count > index)
            {
                string result = v[index];
                if ("null" == result || "NULL" == result)
                    result = string.Empty;
                return result;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Example with ChefModel: header "level,next,speed" and row "3,4,1.5" give level 3, next 4 and
    /// speed 1.5, with every other int field left at 0. Rows come back in file order.
    /// </summary>
    public static List<T> Deserilizer<T>(string content)
        where T : new()
    {
        List<T> result = new List<T>();
        TableStream ts = new TableStream(content);
        foreach (var ct in ts.tables)
        {
            
            result.Add((T)DeserializeObject(ct, typeof(T)));
        }
        return result;
    }

    static object DeserializeObject(CsvTable ct, System.Type type)
    {
        // Needs a public parameterless constructor. Only public fields are filled; properties are
        // ignored.
        object result = Activator.CreateInstance(type);
        FieldInfo[] fs = type.GetFields();
        foreach (var f in fs)
        {
            // Field types are compared by their full type name; any other type, such as double or
            // an enum, keeps its default.
            switch (f.FieldType.ToString())
            {
                case "System.String":
                    string stemp;
                    ct.Content(f.Name, out stemp);
                    f.SetValue(result, stemp);
                    break;
                case "System.Single":
                    float ftemp;
                    ct.Content(f.Name, out ftemp);
                    f.SetValue(result, ftemp);
                    break;
                case "System.Int32":
                    int itemp;
                    ct.Content(f.Name, out itemp);
                    f.SetValue(result, itemp);
                    break;
                case "System.Boolean":
                    bool btemp;
                    ct.Content(f.Name, out btemp);
                    f.SetValue(result, btemp);
                    break;
                default:
                    // A generic field receives a List of its first type argument, so the field
                    // must accept that list. Generic fields over any other element type are left
                    // unset.
                    if (f.FieldType.IsGenericType)
                    {
                        System.Type ptype = f.FieldType.GetGenericArguments()[0];
                        switch (ptype.ToString())
                        {
                            case "System.String":
                                List<string> lstemp;
                                ct.Content(f.Name, out lstemp);
                                f.SetValue(result, lstemp);
                                break;
                            case "System.Single":
                                List<float> lftemp;
                                ct.Content(f.Name, out lftemp);
                                f.SetValue(result, lftemp);
                                break;
                            case "System.Int32":
                                List<int> litemp;
                                ct.Content(f.Name, out litemp);
                                f.SetValue(result, litemp);
                                break;
                            case "System.Boolean":
                                List<bool> lbtemp;
                                ct.Content(f.Name, out lbtemp);
                                f.SetValue(result, lbtemp);
                                break;
                        }
                    }
                    break;
            }
        }
        return result;
    }
}
