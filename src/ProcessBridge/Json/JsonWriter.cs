/*
 * Serializes a .NET object graph as JSON text to a TextWriter, recursing through writeValue.
 * ClassWrapper.JsonType picks the form. Numbers and booleans are written bare, while strings,
 * enums and chars are quoted and escaped. Collections and arrays become JSON arrays, dictionaries
 * become objects with stringified keys, and DateTime and TimeSpan become tick counts. Anything
 * else is written as an object of the wrapper's declared fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace sytavel.ProcessBridge.Json
{
	internal class JsonWriter
	{
		/// <summary>
		/// These codes must agree with ClassWrapper.JsonType and with JsonParser, which uses the
		/// same values 8 through 20.
		/// </summary>
		private const int JSON_TYPE_NUMBER = 1;
		private const int JSON_TYPE_STRING = 2;
		private const int JSON_TYPE_COLLECTION = 3;
		private const int JSON_TYPE_MAP = 4;
		private const int JSON_TYPE_ARRAY = 5;
		private const int JSON_TYPE_ENUM = 6;
		private const int JSON_TYPE_DATE = 8;
		private const int JSON_TYPE_TIME = 9;
		private const int JSON_TYPE_BOOLEAN = 10;
		private const int JSON_TYPE_BYTE = 11;
		private const int JSON_TYPE_SBYTE = 12;
		private const int JSON_TYPE_SHORT = 13;
		private const int JSON_TYPE_USHORT = 14;
		private const int JSON_TYPE_INT = 15;
		private const int JSON_TYPE_UINT = 16;
		private const int JSON_TYPE_LONG = 17;
		private const int JSON_TYPE_ULONG = 18;
		private const int JSON_TYPE_FLOAT = 19;
		private const int JSON_TYPE_DOUBLE = 20;
		private const int JSON_TYPE_CHARACTER = 21;
		private const int JSON_TYPE_NATIVE_ARRAY = 22;

		private readonly TextWriter writer;

		internal JsonWriter(TextWriter writer) {
			this.writer = writer;
		}

		internal virtual void writeValue(Object obj)
		{
			// A null is written as the literal null at any depth.
			if (obj == null)
			{
				writer.Write("null");
				return;
			}

			ClassWrapper wrapper = ClassWrapper.GetWrapper(obj.GetType());

			switch (wrapper.JsonType) {
				case JSON_TYPE_NUMBER:
				case JSON_TYPE_INT:
				case JSON_TYPE_LONG:
				case JSON_TYPE_SHORT:
				case JSON_TYPE_BYTE:
				case JSON_TYPE_UINT:
				case JSON_TYPE_USHORT:
				case JSON_TYPE_ULONG:
				case JSON_TYPE_SBYTE:
					// Integers and decimals use the invariant culture so output never depends on
					// the local number format.
					writer.Write(((IConvertible) obj).ToString(CultureInfo.InvariantCulture));
					break;
				case JSON_TYPE_BOOLEAN:
					writer.Write((bool)obj ? "true" : "false");
					break;
				case JSON_TYPE_DOUBLE:
				case JSON_TYPE_FLOAT:
					// The R round-trip format writes enough digits that parsing gives back the
					// same double or float, so 0.1 stays 0.1.
					writer.Write(((IFormattable)obj).ToString(@"R", CultureInfo.InvariantCulture));
                    break;

                case JSON_TYPE_STRING:
				case JSON_TYPE_ENUM:
					// Enums go through ToString, which gives the member name for a defined value
					// rather than its number.
					writeQuoteString(obj.ToString());
					break;

				case JSON_TYPE_COLLECTION:
					// Collections are written in their own enumeration order as a JSON array.
					writeEnumeration((IEnumerable)obj);
					break;

				case JSON_TYPE_MAP:
					writeMap((IDictionary)obj);
					break;

                case JSON_TYPE_ARRAY:
                case JSON_TYPE_NATIVE_ARRAY:
                    writeArray((Array)obj);
                    break;

				case JSON_TYPE_CHARACTER:
					writeQuoteString(obj.ToString());
					break;

				case JSON_TYPE_DATE:
					// Writing the tick count, such as 0 for DateTime.MinValue, is what lets
					// JsonParser rebuild the same DateTime.
					writer.Write(Convert.ToString(((DateTime)obj).Ticks));
					break;

				case JSON_TYPE_TIME:
					writer.Write(Convert.ToString(((TimeSpan)obj).Ticks));
					break;

				default:
					// Anything that JsonType does not classify is written as an object of its
					// fields, recursing into each value.
					writeObject(obj, wrapper);
					break;
			}
		}

		private void writeObject(Object obj, ClassWrapper wrapper)
		{
			bool first = true;
			
			writer.Write('{');

			// Fields come from wrapper.DeclaredFields in its order, and each is written as
			// "name":value.
			foreach (FieldInfo field in wrapper.DeclaredFields)
			{
                if (first)
                {
                    first = false;
                }
                else
				{
					writer.Write(',');
				}
                writeQuoteString(field.Name);
				writer.Write(':');
				writeValue(field.GetValue(obj));
			}
			
			writer.Write('}');
		}

        private void writeArray(Array array)
        {
            // A comma goes before every element except the first, so an empty array is written as
            // [].
            bool first = true;

            int length = array.Length;
            writer.Write('[');
            for (int i = 0; i < length; i++)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    writer.Write(',');
                }
                Object value = array.GetValue(i);
                writeValue(value);
            }
            writer.Write(']');
        }

        private void writeEnumeration(IEnumerable collection) {
			bool first = true;
			
			writer.Write('[');
			foreach (Object element in collection)
			{
                if (first)
                {
                    first = false;
                }
                else
				{
					writer.Write(',');
				}
				writeValue(element);
			}
			writer.Write(']');
		}

		private void writeMap(IDictionary map) {
			bool first = true;

			writer.Write('{');
			foreach (DictionaryEntry entry in map) {
                if (first)
                {
                    first = false;
                }
                else
				{
					writer.Write(',');
				}
				// Keys are written through ToString, so an int key 1 becomes "1".
				writeQuoteString(entry.Key.ToString());
				writer.Write(':');
				writeValue(entry.Value);
			}
			writer.Write('}');
		}


		private void writeQuoteString(string str) {
			writer.Write('"');
			int length = str.Length;

			for (int i = 0; i < length; i++) {
				char c = str[i];
				switch (c) {
					case '\b':
						c = 'b';
						writer.Write('\\');
                        break;
					case '\f':
						c = 'f';
						writer.Write('\\');
                        break;
					case '\n':
						c = 'n';
						writer.Write('\\');
                        break;
					case '\r':
						c = 'r';
						writer.Write('\\');
                        break;
					case '\t':
						c = 't';
						writer.Write('\\');
                        break;
                    case '\"':
					case '\\':
						writer.Write('\\');
                        break;
					default:
						if (c < ' ' || c == '\uDBFF' && i + 1 == length)
						{
							writer.Write(@"\u");
							// Shifting by 12, 8, 4 and 0 gives the four hex digits from most to
							// least significant, so char 0x1F gives 0, 0, 1, f.
							writer.Write(JsonWriter.hexDigit(c >> 12));
							writer.Write(JsonWriter.hexDigit(c >> 8));
							writer.Write(JsonWriter.hexDigit(c >> 4));
							writer.Write(JsonWriter.hexDigit(c));
							// continue skips the final Write(c), since the escape already stands
							// for c.
							continue;
						}
						break;
				}
				// For the named escapes, c was replaced by its letter after the backslash was
				// written, so a newline comes out as \ then n.
				writer.Write(c);
			}

			writer.Write('"');
		}

		/// <summary>
		/// Returns the lowercase hex digit of the low four bits, so 11 gives 'b'.
		/// </summary>
		private static char hexDigit(int digit)
		{
			digit &= 0x0f;
			if (digit < 10)
			{
				return (char)('0' + digit);
			}
			else
			{
				return (char)('a' + digit - 10);
			}
		}
	}
}
