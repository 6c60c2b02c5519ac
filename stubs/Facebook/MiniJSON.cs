// Stand-in for the Facebook SDK's Facebook.MiniJSON: writes dictionaries, lists, strings, numbers and bools as JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// The JSON text of obj: an IDictionary is an object, any other IEnumerable but a string an array.
		/// </summary>
		public static string Serialize(object obj)
		{
			StringBuilder builder = new StringBuilder();
			SerializeValue(obj, builder);
			return builder.ToString();
		}

		private static void SerializeValue(object value, StringBuilder builder)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				SerializeString(value.ToString(), builder);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				IDictionary dictionary = (IDictionary)value;
				builder.Append('{');
				bool first = true;
				foreach (object key in dictionary.Keys)
				{
					if (!first) builder.Append(',');
					SerializeString(key.ToString(), builder);
					builder.Append(':');
					SerializeValue(dictionary[key], builder);
					first = false;
				}
				builder.Append('}');
			}
			else if (value is IEnumerable)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first) builder.Append(',');
					SerializeValue(item, builder);
					first = false;
				}
				builder.Append(']');
			}
			else if (value is float || value is double)
			{
				builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			}
			else
			{
				// A char is written here unquoted, unlike MiniJSON, which writes it as a
				// one-character string.
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		private static void SerializeString(string str, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in str)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}
	}
} // namespace Facebook.MiniJSON
