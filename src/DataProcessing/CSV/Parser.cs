/*
 * Turns CSV text into typed rows in two passes. ReadLines splits the text into arrays of cells,
 * handling quotes. ParseStringToObjects then takes the first array as the header and maps every
 * further one through ReadRow. ReadRow picks one of three shapes from the target type and fills
 * objects member by member, using GetColumnMembers and ConvertCell. Any failure comes out as a
 * ParseException that names the row and, for a cell, its column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using GalraLio.MyGym.Data.RemoteConfiguration;

namespace GalraLio.MyGym.DataProcessing.CSV {
    /// <summary>
    /// Reads CSV tables (comma separated, "quoted" cells may hold commas, line breaks and "" for a
    /// quote). The first line names the columns; every further non-empty line is a row.
    /// A row becomes a CsvData as it is, a plain value (number, string, enum...) from its first
    /// cell, or an object whose fields and settable properties are filled from the columns of
    /// their names (or their CSVName). Public members are filled; others only with a CSVName. An
    /// empty cell leaves the member as it was. A list cell separates its items with ';'; a
    /// TimeSpan cell is a number of seconds; bools are 1/0 or true/false.
    /// </summary>
    public class Parser : IConfigParser {
        private const char Separator = ',';
        private const char Quote = '"';
        private const char ListSeparator = ';';

        /// <summary>
        /// Header names are trimmed but data cells are not; "a,b\n1,2\n" gives the header [a, b]
        /// and a single row [1, 2].
        /// </summary>
        public T[] ParseStringToObjects<T>(string text) {
            List<string[]> lines = ReadLines(text);
            // This happens when the text is null or empty, or when every line is blank.
            if (lines.Count == 0) {
                return new T[0];
            }

            string[] header = lines[0].Select(name => name.Trim()).ToArray();
            var rows = new T[lines.Count - 1];
            for (int i = 1; i < lines.Count; i++) {
                // Every row needs exactly as many cells as the header; a trailing comma adds an
                // empty cell and fails here. Rows are numbered from 1 for the first data line.
                if (lines[i].Length != header.Length) {
                    throw new ParseException(string.Format("Row {0} has {1} cells, the header has {2}.", i, lines[i].Length, header.Length));
                }

                rows[i - 1] = (T) ReadRow(typeof(T), new CsvData(header, lines[i]), i);
            }

            return rows;
        }

        private static object ReadRow(Type type, CsvData row, int rowNumber) {
            if (type == typeof(CsvData)) {
                return row;
            }

            if (IsPlain(type)) {
                // Reads only the row's first cell, and names the first key as the column in any
                // error message.
                return ReadCell(row[0], type, rowNumber, row.Keys.First());
            }

            // Passing true also accepts a non-public parameterless constructor; the new object's
            // initial values stay for every member not set below.
            object result = Activator.CreateInstance(type, true);
            foreach (MemberInfo member in GetColumnMembers(type)) {
                var csvName = member.GetCustomAttribute<CSVNameAttribute>(false);
                string column = csvName != null ? csvName.CSVName : member.Name;
                // Members with no matching column keep their values, and columns with no matching
                // member are ignored.
                if (!row.Keys.Contains(column)) {
                    continue;
                }

                string cell = row[column];
                // A blank or whitespace-only cell is skipped, so CSV cannot set a member to an
                // empty string.
                if (cell.Trim().Length == 0) {
                    continue;
                }

                var field = member as FieldInfo;
                if (field != null) {
                    field.SetValue(result, ReadCell(cell, field.FieldType, rowNumber, column));
                } else {
                    var property = (PropertyInfo) member;
                    property.SetValue(result, ReadCell(cell, property.PropertyType, rowNumber, column));
                }
            }

            return result;
        }

        /// <summary>
        /// The type's own members first, then those of its base types; a member hidden by one of
        /// the same name is left out.
        /// </summary>
        private static IEnumerable<MemberInfo> GetColumnMembers(Type type) {
            // DeclaredOnly, together with the walk up BaseType, lists each level once, starting
            // with the most derived type.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var names = new HashSet<string>();
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType) {
                foreach (FieldInfo field in current.GetFields(flags)) {
                    bool named = field.IsDefined(typeof(CSVNameAttribute), false);
                    // Fields whose names contain '<' are skipped. Fields and properties share one
                    // name set, so once a name has been yielded, any later member with that name
                    // is left out.
                    if ((field.IsPublic || named) && !field.Name.Contains("<") && names.Add(field.Name)) {
                        yield return field;
                    }
                }

                foreach (PropertyInfo property in current.GetProperties(flags)) {
                    // Passing true includes non-public setters. A property needs a setter, no
                    // index parameters, and either a public setter or a CSVName, so a public
                    // property with a private setter is filled only when it has a CSVName.
                    MethodInfo setter = property.GetSetMethod(true);
                    bool named = property.IsDefined(typeof(CSVNameAttribute), false);
                    if (setter != null && property.GetIndexParameters().Length == 0 && (setter.IsPublic || named) && names.Add(property.Name)) {
                        yield return property;
                    }
                }
            }
        }

        private static bool IsPlain(Type type) {
            // A nullable of a plain type is plain too, so int? rows are read from their first
            // cell.
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(decimal)
                   || underlying == typeof(TimeSpan);
        }

        private static object ReadCell(string cell, Type type, int rowNumber, string column) {
            try {
                return ConvertCell(cell, type);
            } catch (ParseException) {
                throw;
            } catch (Exception e) {
                throw new ParseException(string.Format("Row {0}, column '{1}': cannot read '{2}' as {3} ({4}).", rowNumber, column, cell, type.Name, e.Message));
            }
        }

        private static object ConvertCell(string cell, Type type) {
            // Strings are returned untrimmed. Items in a string array keep their spaces too: "a;
            // b" gives "a" and " b".
            if (type == typeof(string)) {
                return cell;
            }

            string text = cell.Trim();
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) {
                // A blank cell becomes null for a nullable type; anything else is converted as the
                // underlying type.
                return text.Length == 0 ? null : ConvertCell(text, underlying);
            }

            if (type.IsArray) {
                Type itemType = type.GetElementType();
                // "1;2;3" read as int[] gives [1, 2, 3]. A blank cell gives an empty array, while
                // "1;;3" passes an empty item to the int conversion, which fails.
                string[] items = text.Length == 0 ? new string[0] : text.Split(ListSeparator);
                Array array = Array.CreateInstance(itemType, items.Length);
                for (int i = 0; i < items.Length; i++) {
                    array.SetValue(ConvertCell(items[i], itemType), i);
                }

                return array;
            }

            if (type.IsEnum) {
                // Enum names match without regard to case.
                return Enum.Parse(type, text, true);
            }

            if (type == typeof(bool)) {
                // "1" and "0" are checked first; any other text goes to bool.Parse, which takes
                // "true" or "false" in any case.
                if (text == "1") {
                    return true;
                }

                if (text == "0") {
                    return false;
                }

                return bool.Parse(text);
            }

            double seconds;
            // A number is read as seconds, so "90" gives 1 minute 30 seconds. Text that is not a
            // number falls through to the type converter below.
            if (type == typeof(TimeSpan) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
                return TimeSpan.FromSeconds(seconds);
            }

            if (type.IsPrimitive || type == typeof(decimal)) {
                // Invariant culture, so "1.5" always uses a dot as the decimal point.
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }

            // Any other type is read through its TypeConverter, when that converter can read a
            // string.
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(typeof(string))) {
                return converter.ConvertFromInvariantString(text);
            }

            throw new ParseException(string.Format("No way to read a {0} from a cell.", type.Name));
        }

        private static List<string[]> ReadLines(string text) {
            var lines = new List<string[]>();
            if (string.IsNullOrEmpty(text)) {
                return lines;
            }

            var cells = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            // A leading byte order mark is skipped, so it does not become part of the first header
            // name.
            int start = text[0] == '\uFEFF' ? 1 : 0;
            for (int i = start; i < text.Length; i++) {
                char c = text[i];
                // Inside quotes every character, including commas and line breaks, is kept. A
                // doubled quote adds one quote, and a single quote ends the quoted part.
                if (quoted) {
                    if (c != Quote) {
                        cell.Append(c);
                    } else if (i + 1 < text.Length && text[i + 1] == Quote) {
                        cell.Append(Quote);
                        i++;
                    } else {
                        quoted = false;
                    }
                } else if (c == Quote) {
                    quoted = true;
                } else if (c == Separator) {
                    cells.Add(cell.ToString());
                    cell.Clear();
                } else if (c == '\n') {
                    EndLine(lines, cells, cell);
                } else if (c != '\r') {
                    cell.Append(c);
                }
            }

            // A quote still open at the end of the text fails the whole parse.
            if (quoted) {
                throw new ParseException("A quoted cell is not closed.");
            }

            // Closes the last line, which needs no trailing newline; the empty line after a final
            // '\n' is dropped by EndLine.
            EndLine(lines, cells, cell);
            return lines;
        }

        /// <summary>
        /// A line with no text at all is skipped.
        /// </summary>
        private static void EndLine(List<string[]> lines, List<string> cells, StringBuilder cell) {
            cells.Add(cell.ToString());
            cell.Clear();
            // A line is kept if it has more than one cell (so "," counts) or a single cell that is
            // not blank.
            if (cells.Count > 1 || cells[0].Trim().Length > 0) {
                lines.Add(cells.ToArray());
            }

            cells.Clear();
        }
    }
}
