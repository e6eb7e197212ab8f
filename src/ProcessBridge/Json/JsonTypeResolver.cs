/*
 * Holds the default hooks JsonParser asks for the type of a field, dictionary value or collection
 * element. Each hook returns the declared type unchanged, and subclasses can override them to
 * choose a type per object, key or list.
 */
using System;
using System.Reflection;

namespace sytavel.ProcessBridge.Json
{
    internal class JsonTypeResolver
    {
        internal static readonly JsonTypeResolver INSTANCE = new JsonTypeResolver();

        protected internal virtual Type GetGenericType(Object obj, FieldInfo field)
        {
            return field.FieldType;
        }

        protected internal virtual Type GetMapValueType(object key, Type valueGenericType)
        {
            return valueGenericType;
        }

        protected internal virtual Type GetCollectionValueType(object list, Type elementType)
        {
            return elementType;
        }
    }
}
