/*
 * Reads JSON text one character at a time from a TextReader and builds typed .NET values.
 * ParseValues reads a top-level array into one value per expected type, and ParseValue dispatches
 * to objects, arrays, quoted strings or bare tokens. The target types drive everything through
 * ClassWrapper, which creates instances, finds fields, adds items and converts scalars;
 * typeResolver can replace field, dictionary-value and element types. A one-character pushback
 * lets a reader peek at a character and return it. Unknown fields go to saveExtraField, or for
 * JsonObject are stored as raw JSON text from ReadJson.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace sytavel.ProcessBridge.Json
{
    internal class JsonParser : BaseParser
    {
        /// <summary>
        /// These are the container kinds chosen in ParseObject, and each decides how a key/value
        /// pair is stored.
        /// </summary>
        private const int OBJECT_POJO = 0;
        private const int OBJECT_DICTIONARY = 1;
        private const int OBJECT_JSON_RPC_PACKET = 2;

        /// <summary>
        /// ConvertValue compares these codes with ClassWrapper.JsonType, so they must match the
        /// values ClassWrapper returns and JsonWriter uses.
        /// </summary>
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

        private readonly TextReader reader;
        /// <summary>
        /// When this is set, the next Read returns previous instead of reading. Only one character
        /// can be pushed back, because a second Back overwrites the first.
        /// </summary>
        private bool usePrevious;
        private int previous;

        /// <summary>
        /// ReadQuote, ReadValue and ReadJson share this builder. Each clears it and has turned it
        /// into a string before another reuses it.
        /// </summary>
        private readonly StringBuilder cachesBuilder = new StringBuilder();

        internal JsonParser(TextReader reader, IDictionary<Object, IDictionary<string, Object>> extraFields, JsonTypeResolver typeResolver) : base(extraFields, typeResolver)
        {
            this.reader = reader;
        }

        /// <summary>
        /// Expects a JSON array with exactly types.Length elements. A comma after the last element,
        /// or a ] before it, throws a JsonException. With zero types only the [ is consumed.
        /// </summary>
        internal virtual Object[] ParseValues(Type[] types)
        {
            Object[] values = new Object[types.Length];

            int startChar = ReadNonSpace();
            if (startChar != '[')
            {
                if (startChar == -1)
                {
                    throw new EndOfStreamException("Unexpected end of stream, no data at all");
                }
                throw new JsonException("Unexpected character: " + (char)startChar + " [" + startChar + "]");
            }

            // Each element is parsed with its own expected type, so types {int, string} read
            // [1,"a"] as 1 and "a".
            for (int i = 0; i < types.Length; i++)
            {
                values[i] = ParseValue(types[i]);

                int ch = ReadNonSpace();
                switch (ch)
                {
                    case ',':
                        // A comma is only legal between elements, so it must not follow the last
                        // expected one.
                        if (i >= (types.Length - 1))
                        {
                            throw new JsonException("Unexpected character: " + (char)ch);
                        }
                        continue;
                    case ']':
                        // ] ends the array, so it is only accepted after the last expected
                        // element.
                        if (i < (types.Length - 1))
                        {
                            throw new JsonException("Unexpected character: " + (char)ch);
                        }
                        continue;
                    case -1:
                        throw new EndOfStreamException("Unexpected end of stream");
                    default:
                        throw new JsonException("Unexpected character: " + (char)ch + " [" + ch + "]");
                }
            }
            return values;
        }

        /// <summary>
        /// Peeks at one non-space character to choose a parser. Anything other than a quote, { or [
        /// is pushed back, so ReadValue sees it as the first character of a bare token such as 42,
        /// true or null.
        /// </summary>
        internal virtual Object ParseValue(Type type)
        {
            int ch = ReadNonSpace();
            switch (ch)
            {
                case -1:
                    throw new EndOfStreamException("Unexpected end of JSON data");
                case '\'':
                case '\"':
                    // Quoted text keeps its exact content; only bare tokens are trimmed and tested
                    // for null, so "null" in quotes is not null.
                    return ConvertQuoteValue(ReadQuote((char)ch), type);
                case '{':
                    return ParseObject(type);
                case '[':
                    return ParseArray(type);
                default:
                    Back(ch);
                    break;
            }
            return ConvertNonquotedValue(ReadValue(), type);
        }

        /// <summary>
        /// Reads members up to the closing brace; the opening brace was already consumed by
        /// ParseValue.
        /// </summary>
        internal virtual Object ParseObject(Type type)
        {
            Type keyType;
            Type valueType;

            ClassWrapper wrapper = ClassWrapper.GetWrapper(type);

            Object @object;
            int objectType;
            // Values are buffered in a JsonObject, and the result comes from its create() at the
            // closing brace rather than from a pre-built instance.
            if (wrapper.HasGetTypeFor())
            {
                @object = new JsonObject(this, wrapper);
                objectType = OBJECT_JSON_RPC_PACKET;
                keyType = typeof(string);
                valueType = null;
            }
            else
            {
                @object = wrapper.Create();
                // Dictionaries take their key and value types from the wrapper's type arguments,
                // so Dictionary<string,int> gives string and int; without type arguments both are
                // Object.
                if (@object is IDictionary)
                {
                    objectType = OBJECT_DICTIONARY;
                    Type[] keyAndValueType = wrapper.TypeArguments;
                    if (keyAndValueType != null)
                    {
                        keyType = keyAndValueType[0];
                        valueType = keyAndValueType[1];
                    }
                    else
                    {
                        keyType = valueType = typeof(Object);
                    }
                }
                else
                {
                    // Other types are filled one field at a time, with each key matched to a field
                    // name.
                    objectType = OBJECT_POJO;
                    keyType = typeof(string);
                    valueType = null;
                }
            }

            // first is true at the start and right after a comma, so a leading comma or two commas
            // in a row throw.
            bool first = true;

            while (true)
            {
                int ch = ReadNonSpace();

                switch (ch)
                {
                    case -1:
                        throw new EndOfStreamException("Unexpected end of JSON data");

                    case '}':
                        // This return is the only normal exit; input that ends before the }
                        // reaches -1 and throws.
                        return objectType == OBJECT_JSON_RPC_PACKET ? ((JsonObject)@object).create() : @object;

                    case ',':
                        if (first)
                        {
                            throw new JsonException("Unexpected character: " + (char)ch);
                        }
                        first = true;
                        continue;

                    default:
                        Back(ch);
                        // Keys are parsed as keyType, so for int keys the key "1" is converted to
                        // 1.
                        Object key = ParseValue(keyType);
                        ch = ReadNonSpace();
                        if (ch != ':')
                        {
                            throw new JsonException("Expected a character ':' after a key name.");
                        }

                        Object value;
                        switch (objectType)
                        {
                            case OBJECT_DICTIONARY:
                                // The resolver may narrow the value type for this key alone.
                                value = ParseValue(typeResolver.GetMapValueType(key, valueType));
                                ((IDictionary)@object)[key] = value;
                                break;
                            case OBJECT_JSON_RPC_PACKET:
                                // Unknown keys keep their raw JSON text in extraFieldValues
                                // instead of being parsed.
                                FieldInfo packetField = wrapper.FindField(key.ToString());
                                if (packetField == null)
                                {
                                    ((JsonObject)@object).extraFieldValues.Add(key.ToString(), ReadJson());
                                }
                                else
                                {
                                    // Known packet fields are parsed with the field's declared
                                    // type, without asking the resolver.
                                    value = ParseValue(packetField.FieldType);
                                    ((JsonObject)@object).fieldValues.Add(key.ToString(), value);
                                }
                                break;
                            default:

                                FieldInfo field = wrapper.FindField(key.ToString());

                                if (field == null)
                                {
                                    // extra attribute
                                    saveExtraField(@object, key.ToString());
                                    break;
                                }

                                // The resolver can replace the declared field type based on the
                                // object being filled.
                                Type parameterTypeForGenerics = typeResolver.GetGenericType(@object, field);
                                value = ParseValue(parameterTypeForGenerics);
                                field.SetValue(@object, value);
                                break;
                        }
                        break;
                }
                first = false;
            }
        }

        /// <summary>
        /// Overrides the base parser's hook, so extra field values come back as unparsed JSON text.
        /// </summary>
        internal override Object parseExtraFieldValue()
        {
            return ReadJson();
        }

        /// <summary>
        /// Reads elements up to ], after ParseValue has already consumed the [. For .NET arrays the
        /// items are gathered in a List&lt;object&gt;, then handed with the element type to
        /// wrapper.ToArray, whose result is returned. For other types the wrapper creates the
        /// collection, and that collection is returned as it is.
        /// </summary>
        private Object ParseArray(Type type)
        {
            Object @object;
            ClassWrapper wrapper = ClassWrapper.GetWrapper(type);
            Type clazz = wrapper.Clazz;
            Type arrayOfValueType;
            Type valueType;
            Type[] keyAndValueType = wrapper.TypeArguments;
            // A generic collection's first type argument is the element type, so List<int> gives
            // int; without type arguments elements are parsed as Object.
            if (keyAndValueType != null)
            {
                arrayOfValueType = keyAndValueType[0];
            }
            else
            {
                arrayOfValueType = typeof(Object);
            }

            if (clazz.IsArray)
            {
                @object = new List<object>();
                // For arrays the element type overrides any type argument, and a non-null
                // valueType marks that ToArray must run at the end.
                arrayOfValueType = valueType = clazz.GetElementType();
            }
            else
            {
                valueType = null;
                @object = ClassWrapper.GetWrapper(type).Create();
            }

            bool first = true;

            while (true)
            {
                int ch = ReadNonSpace();
                switch (ch)
                {
                    case -1:
                        throw new EndOfStreamException("Unexpected end of JSON data");

                    case ']':
                        return valueType != null ? wrapper.ToArray(@object, valueType) : @object;

                    // Same comma rule as in ParseObject: a comma first or right after another
                    // comma throws.
                    case ',':
                        if (first)
                        {
                            throw new JsonException("Unexpected character: " + (char)ch);
                        }
                        first = true;
                        continue;

                    default:
                        Back(ch);
                        // The resolver may choose each element's type from the collection built so
                        // far.
                        wrapper.AddItem(@object, ParseValue(typeResolver.GetCollectionValueType(@object, arrayOfValueType)));
                        break;
                }
                first = false;
            }
        }

        /// <summary>
        /// Skips every character at or below a space, including tabs, newlines and other control
        /// characters. It stops at -1 so that the caller can report end of stream.
        /// </summary>
        private int ReadNonSpace()
        {
            int ch;
            do
            {
                ch = Read();
            } while (ch <= ' ' && ch >= 0);

            return ch;
        }

        private int Read()
        {
            // A pushed-back character is returned once, and reading then resumes from the reader.
            if (usePrevious)
            {
                usePrevious = false;
                return previous;
            }

            return reader.Read();
        }

        private void Back(int ch)
        {
            previous = ch;
            usePrevious = true;
        }

        private string ReadQuote(char quote)
        {
            StringBuilder builder = cachesBuilder;
            // Clearing the shared builder drops text left over from an earlier read.
            builder.Length = 0;

            while (true)
            {
                int ch = Read();
                switch (ch)
                {
                    case '\r':
                    case '\n':
                    case -1:
                        // A string may not span lines: a raw CR or LF, or end of stream, before
                        // the closing quote throws.
                        throw new JsonException("Quotation mark not cloesd.");

                    case '\\':
                        ch = Read();
                        switch (ch)
                        {
                            case 't':
                                builder.Append((char)0x09);
                                break;
                            case 'b':
                                builder.Append((char)0x08);
                                break;
                            case 'n':
                                builder.Append((char)0x0A);
                                break;
                            case 'r':
                                builder.Append((char)0x0D);
                                break;
                            case 'f':
                                builder.Append((char)0x0C);
                                break;
                            case 'u':
                                StringBuilder u = new StringBuilder();
                                for (int i = 0; i < 4; i++)
                                {
                                    u.Append((char)Read());
                                }
                                builder.Append((char)Convert.ToInt32(u.ToString(), 16));
                                break;
                            case '"':
                            // Escaped quotes of either kind, backslash and slash stand for
                            // themselves.
                            case '\'':
                            case '\\':
                            case '/':
                                builder.Append((char)ch);
                                break;
                            default:
                                throw new JsonException("Illegal escape character:" + (char)ch);
                        }
                        break;

                    default:
                        // Only the quote that opened the string ends it, so 'it"s' keeps its
                        // double quote.
                        if ((char)ch == quote)
                        {
                            return Pool(builder.ToString());
                        }
                        builder.Append((char)ch);
                        break;
                }
            }
        }

        /// <summary>
        /// Collects a bare token up to the next , ] or }, or up to end of stream. Whitespace before
        /// the delimiter is kept and later trimmed by ConvertNonquotedValue.
        /// </summary>
        private string ReadValue()
        {
            StringBuilder builder = cachesBuilder;
            builder.Length = 0;

            while (true)
            {
                int ch = Read();
                // At end of stream the token read so far is returned, so a top-level bare value
                // such as 42 needs no delimiter.
                if (ch == -1)
                {
                    return builder.ToString();
                }
                if (ch == ',' || ch == ']' || ch == '}')
                {
                    // The delimiter is pushed back so that the enclosing array or object loop
                    // reads it.
                    Back(ch);
                    return builder.ToString();
                }
                builder.Append((char)ch);
            }
        }

        /// <summary>
        /// Copies one JSON value as raw text without parsing it. It stops at a comma, ] or } that
        /// is not nested and pushes that character back. For {"a":[1,2]},"b" it returns {"a":[1,2]}
        /// and leaves the comma unread.
        /// </summary>
        private string ReadJson()
        {
            StringBuilder builder = cachesBuilder;
            builder.Length = 0;
            Stack<char> stack = new Stack<char>();
            // endChar holds the closer expected for the innermost open bracket and is -1 when none
            // is open; the stack saves the closers of the outer brackets.
            int endChar = -1;

            while (true)
            {
                int ch = Read();

                switch (ch)
                {
                    case -1:
                        if (stack.Count == 0)
                        {
                            return builder.ToString();
                        }
                        throw new EndOfStreamException("Unexpected end of JSON data");

                    case ',':
                        if (stack.Count == 0)
                        {
                            // A comma at top level ends the value and is left for the object loop
                            // to read.
                            Back(ch);
                            return builder.ToString();
                        }
                        builder.Append((char)ch);
                        break;

                    // Strings in either quote are copied whole so brackets, braces and commas inside
                    // them do not affect nesting; escape tracks backslashes so \" does not close.
                    case '\'':
                    case '\"':
                        builder.Append((char)ch);
                        int quote = ch;
                        bool escape = false;
                        while ((ch = Read()) != -1)
                        {
                            builder.Append((char)ch);
                            if (ch == quote && !escape)
                            {
                                break;
                            }
                            escape = ch == '\\' && !escape;
                        }
                        break;

                    case '[':
                    case '{':
                        // The outer closer is saved so it can be restored when this bracket
                        // closes.
                        stack.Push((char)endChar);
                        endChar = ch == '[' ? ']' : '}';
                        builder.Append((char)ch);
                        break;

                    case ']':
                    case '}':
                        // A ] or } with nothing open belongs to the enclosing container, such as
                        // the } that ends the object being read.
                        if (stack.Count == 0)
                        {
                            Back(ch);
                            return builder.ToString();
                        }
                        if (ch == endChar)
                        {
                            endChar = stack.Pop();
                        }

                        builder.Append((char)ch);
                        break;

                    default:
                        if (ch == endChar)
                        {
                            endChar = stack.Pop();
                        }

                        builder.Append((char)ch);
                        break;
                }
            }
        }

        /// <summary>
        /// For char targets only the first character is taken, so "xy" gives 'x'.
        /// </summary>
        private Object ConvertQuoteValue(string value, Type type)
        {
            if (type == typeof(char?) || type == typeof(char))
            {
                return value[0];
            }

            return ConvertValue(value, type, true);
        }

        /// <summary>
        /// Bare tokens are trimmed, and null in any case, such as NULL, gives null before any type
        /// conversion.
        /// </summary>
        private Object ConvertNonquotedValue(string value, Type type)
        {
            value = value.Trim();
            if (value.Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return ConvertValue(value, type, false);
        }

        /// <summary>
        /// Numbers are parsed with the invariant culture, so 1.5 reads the same on every locale.
        /// Malformed or out-of-range text throws from Convert; for example, 300 for a byte throws
        /// an OverflowException.
        /// </summary>
        private object ConvertValue(string value, Type type, bool fallBackToString)
        {
            ClassWrapper wrapper = ClassWrapper.GetWrapper(type);

            switch (wrapper.JsonType)
            {
                case JSON_TYPE_INT:
                    return Pool(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_UINT:
                    return Pool(Convert.ToUInt32(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_LONG:
                    return Pool(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_ULONG:
                    return Pool(Convert.ToUInt64(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_DOUBLE:
                    return Pool(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_FLOAT:
                    return Pool(Convert.ToSingle(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_SHORT:
                    return Pool(Convert.ToInt16(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_USHORT:
                    return Pool(Convert.ToUInt16(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_BYTE:
                    return Pool(Convert.ToByte(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_SBYTE:
                    return Pool(Convert.ToSByte(value, CultureInfo.InvariantCulture));
                case JSON_TYPE_BOOLEAN:
                    // Booleans accept true in any case, or 1. Any other text, such as false or 0,
                    // gives false without an error.
                    return Pool(value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("1"));

                case JSON_TYPE_DATE:
                    // Dates and times arrive as tick counts, the form JsonWriter writes, so 0
                    // gives DateTime.MinValue.
                    return Pool(new DateTime(long.Parse(value)));

                case JSON_TYPE_TIME:
                    return Pool(new TimeSpan(long.Parse(value)));
            }

            // Any other JsonType is converted by the wrapper's ValueOf.
            return wrapper.ValueOf(value, fallBackToString);
        }
    }
}
