using System;
using System.Collections.Generic;
using System.Reflection;

namespace sytavel.ProcessBridge.Json
{
    /// <summary>
    /// Virtual base class for JsonParser and JsonParserOnce
    /// A new subclass must implement:
    /// {@link #saveExtraField(Object, String)}
    /// and {@link #parseExtraFieldValue()}
    /// </summary>
    internal abstract class BaseParser
    {
        /// <summary>
        /// Contains extra fields for a object.
        /// A call of deserialize with a JsonConverter must have the key: The instance of the object and must have the value: A Map with for each extra field a Entry with
        /// the key the field name and the value the string of the json.<br/>
        /// Extra fields are field names that are in json but not exists in the object.
        /// </summary>
        private readonly IDictionary<object, IDictionary<string, object>> extraFields;

        /// <summary>
        /// Objects are keyed by their own Equals and GetHashCode. Equal objects therefore collapse
        /// into the first instance that was pooled.
        /// </summary>
        private readonly Dictionary<object, object> objectPool = new Dictionary<object, object>();

        internal readonly JsonTypeResolver typeResolver;

        internal BaseParser(IDictionary<object, IDictionary<string, object>> extraFields, JsonTypeResolver typeResolver)
        {
            this.extraFields = extraFields;
            this.typeResolver = typeResolver;
        }

        /// <summary>
        /// Replaces a object with a already existing equals object. The result is that all your objects in all collections and fields are the same instances.
        /// </summary>
        /// <param name="obj"> the object that should pools </param>
        /// <returns> the pooled instance </returns>
        internal virtual T Pool<T>(T obj)
        {
            // The first instance seen wins, and any later equal object is dropped in its favour.
            if (objectPool.TryGetValue(obj, out object found))
            {
                return (T)found;
            }
            objectPool[obj] = obj;
            return obj;
        }

        /// <summary>
        /// Save a extra field if extraFields is not null else throw a exception.<br/>
        /// The current parse position is the start position of a value. The implementation must parse the value.
        /// </summary>
        /// <param name="obj"> the object with extra fields </param>
        /// <param name="fieldName"> the fieldName with a parse exception </param>
        internal virtual void saveExtraField(object obj, string fieldName)
        {
            saveExtraField(obj, fieldName, null, true);
        }

        /// <summary>
        /// Save a extra field if extraFields is not null else throw a exception.<br/>
        /// The value must be here in the current position and the implementation must move to the end position of the value.
        /// </summary>
        /// <param name="obj"> the object with extra fields </param>
        /// <param name="fieldName"> the fieldName with a parse exception </param>
        internal virtual void saveExtraField(object obj, string fieldName, object value, bool valueNeedParse)
        {
            // Without an extraFields map, an unknown JSON field is an error rather than being
            // ignored.
            if (extraFields == null)
            {
                throw new JsonException("Field '" + fieldName + "' not found in " + obj.GetType().FullName + ".");
            }
            // Entries are keyed by object instance, so each deserialized object gets its own map
            // of unknown fields.
            if (!extraFields.TryGetValue(obj, out IDictionary<string, object> values))
            {
                values = new Dictionary<string, object>();
                extraFields[obj] = values;
            }
            // When valueNeedParse is true, the value argument is ignored and the raw value is read
            // from the current parse position.
            if (valueNeedParse)
            {
                value = parseExtraFieldValue();
            }
            values[fieldName] = value;
        }

        internal abstract object parseExtraFieldValue();

        internal class JsonObject
        {
            private readonly BaseParser parser;

            internal Dictionary<string, object> extraFieldValues = new Dictionary<string, object>();

            internal Dictionary<string, object> fieldValues = new Dictionary<string, object>();
            internal ClassWrapper wrapper;

            internal JsonObject(BaseParser parser, ClassWrapper wrapper)
            {
                this.parser = parser;
                this.wrapper = wrapper;
            }

            internal virtual object create()
            {
                // The concrete type is chosen only after all field values are collected, because a
                // subtype resolver decides from them. GetTypeFor requires a registered resolver.
                wrapper = ClassWrapper.GetWrapper(wrapper.GetTypeFor(fieldValues, extraFieldValues));
                object result = wrapper.Create();
                // Known fields are set before extra fields, so an extra value that maps to a field
                // overwrites the known one.
                setFields(result, fieldValues, false);
                setFields(result, extraFieldValues, true);
                return result;
            }

            internal virtual void setFields(object obj, Dictionary<string, object> values, bool isExtra)
            {
                foreach( KeyValuePair<string, object> entry in values )
                {
                    String key = entry.Key;
                    FieldInfo field = wrapper.FindField(key);
                    object value = entry.Value;
                    if (field == null)
                    {
                        //this save are already parsed values
                        parser.saveExtraField(obj, key, value.ToString(), false);
                    }
                    else
                    {
                        Type fieldClazz = parser.typeResolver.GetGenericType(obj, field);
                        // Extra values are stored as raw JSON text. Only the full JsonParser
                        // parses them again into the field's type, and other parsers assign the
                        // raw value.
                        if (isExtra && parser.GetType() == typeof(JsonParser))
                        {
                            //this extra value should parse now
                            value = new JsonParser(new System.IO.StringReader((string) value), parser.extraFields, parser.typeResolver).ParseValue(fieldClazz);
                        }
                        field.SetValue(obj, value);
                    }
                }
            }
        }
    }
}
