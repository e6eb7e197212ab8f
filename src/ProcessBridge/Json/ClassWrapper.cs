using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace sytavel.ProcessBridge.Json
{
    /// <summary>
    /// Provides a common api for reflection services. In a non reflection based api this would be an interface.
    ///  
    /// The object is not immutable but it should immutable possible.
    /// </summary>
    internal abstract class ClassWrapper
    {
        /// <summary>
        /// This cache is shared across threads. Two threads may both build a wrapper for the same
        /// type, and the later one is stored.
        /// </summary>
        private static readonly IDictionary<Type, ClassWrapper> CLASSES = new ConcurrentDictionary<Type, ClassWrapper>();

        private static readonly Type[] EMPTY_TYPES = new Type[0];

        internal const int JSON_NON_QUOTE = 1; // false, true, null or a number

        internal const int JSON_QUOTE = 2; // a string value in quotes

        internal const int JSON_COLLECTION = 3; // a Collection/List/ArrayList

        internal const int JSON_MAP = 4; // a Map/HashMap

        internal const int JSON_ARRAY = 5; // an Array

        internal const int JSON_ENUM = 6; // an Enum

        internal const int JSON_OBJECT = 7; // all other objects

        internal const int JSON_DATE = 8; // a DateTime

        internal const int JSON_TIME = 9; // a TimeSpan

        internal const int JSON_BOOLEAN = 10; // a boolean in a JSON with quotes, e.g. "false"

        internal const int JSON_BYTE = 11; // a byte in a JSON with quotes, e.g. "-120"

        internal const int JSON_SBYTE = 12; // a signed byte in a JSON with quotes, e.g. "120"

        internal const int JSON_SHORT = 13; // a short in a JSON with quotes, e.g. "-120"

        internal const int JSON_USHORT = 14; // a unsigned short in a JSON with quotes, e.g. "200"

        internal const int JSON_INTEGER = 15; // a int in a JSON with quotes, e.g. "-120"

        internal const int JSON_UINTEGER = 16; // a int in a JSON with quotes, e.g. "200"

        internal const int JSON_LONG = 17; // a long in a JSON with quotes, e.g. "-120"

        internal const int JSON_ULONG = 18; // a unsigned long in a JSON with quotes, e.g. "200"

        internal const int JSON_FLOAT = 19; // a float in a JSON with quotes, e.g. "1E450"

        internal const int JSON_DOUBLE = 20; // a double in a JSON with quotes, e.g. "1E450"

        internal const int JSON_CHAR = 21; // a character in a JSON

        internal const int JSON_BYTES = 22; // a Base64 converted to byte[] in JSON

        private const int VALUE_OF_METHOD = 1; // a static valueOf(string) method

        private const int VALUE_OF_CHAR = 2; // a character, the first char of the string

        private const int VALUE_OF_STRING = 3; // a string or a fallback conversion

        private const int VALUE_OF_ENUM = 4; // an Enum

        private readonly Type type;
        private readonly TypeInfo typeInfo;

        private readonly IDictionary<string, FieldInfo> fields = new ConcurrentDictionary<string, FieldInfo>();

        private ConstructorInfo ctor;

        private int valueOfType;

        private MethodInfo valueOfMethod;

        //extended interface values
        private IJsonSubTypeResolver subTypeResolver;

        // extended values for the serialization
        private FieldInfo[] declaredFields;

        private int jsonType;

        private Type[] typeArguments;

        protected ClassWrapper(Type type)
        {
            typeInfo = type.GetTypeInfo();
            this.type = type;
        }

        /// <summary>
        /// Checks if is a instance of the given generic interface.
        /// </summary>
        /// <param name="genericInterfaceDefinition">
        /// @return </param>
        private static bool IsInstanceOfInterface(TypeInfo typeInfo, Type genericInterfaceDefinition)
        {
            if( typeInfo.IsInterface && 
                typeInfo.IsGenericType &&
                genericInterfaceDefinition == typeInfo.GetGenericTypeDefinition() )
            {
                return true;
            }
            foreach( Type interf in typeInfo.GetInterfaces() )
            {
                if( interf.GetTypeInfo().IsGenericType &&
                    genericInterfaceDefinition == interf.GetGenericTypeDefinition() )
                {
                    return true;
                }
            }
            return false;
        }

        private static ConstructorInfo GetConstructor(TypeInfo typeInfo, Type[] paramTypes)
        {
            foreach( ConstructorInfo ctor in typeInfo.GetConstructors( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance ) )
            {
                ParameterInfo[] parameters = ctor.GetParameters();
                if( parameters.Length == paramTypes.Length )
                {
                    bool matches = true;
                    for( int i = 0; i < parameters.Length; i++ )
                    {
                        if( parameters[i].ParameterType != paramTypes[i] )
                        {
                            matches = false;
                            break;
                        }
                    }
                    if( matches )
                    {
                        return ctor;
                        //found
                    }
                }
            }
            throw new ArgumentException( "Constructor not found for " + typeInfo.FullName );
        }

        /// <summary>
        /// Gets the wrapper for a type. For performance optimization the wrapper are cached in a static HashMap <Class, ClassWrapper>
        /// </summary>
        /// <param name="type"> the type </param>
        /// <returns> the the wrapper </returns>
        internal static ClassWrapper GetWrapper( Type type )
        {
            if( !CLASSES.TryGetValue( type, out ClassWrapper wrapper ) )
            {
                TypeInfo typeInfo = type.GetTypeInfo();
                // A generic type with one type argument that implements ICollection<T> gets a
                // wrapper typed on T, so AddItem and ToArray can cast to ICollection<T>.
                if( !typeInfo.IsArray &&
                    type.GenericTypeArguments.Length == 1 &&
                    IsInstanceOfInterface( typeInfo, typeof( ICollection<> ) ) )
                {
                    // The constructor of ClassWrapperGeneric is internal, so it is looked up with
                    // non-public binding instead of Activator.
                    Type newType = typeof( ClassWrapperGeneric<> ).MakeGenericType( type.GenericTypeArguments );
                    wrapper = (ClassWrapper) GetConstructor( newType.GetTypeInfo(), new[] {typeof(Type)} ).Invoke( new object[] {type} );
                }
                else if( type == typeof(void) )
                {
                    // The void wrapper's Create returns null.
                    wrapper = new VoidClassWrapper( type );
                }
                else
                {
                    // The object-typed wrapper does not support AddItem or ToArray, because those
                    // casts need ICollection<T>.
                    wrapper = new ClassWrapperGeneric<object>( type );
                }

                CLASSES[type] = wrapper;
            }
            return wrapper;
        }

        internal virtual Type Clazz => type;

        /// <summary>
        /// Checks if the given class has a field with the given name
        /// </summary>
        /// <param name="name"> name of the field </param>
        /// <returns> true, if the class has a field with the given name. </returns>
        internal virtual FieldInfo FindField(string name)
        {
            // The map is filled lazily from DeclaredFields, which excludes static and readonly
            // fields. The base-type walk below can still find those fields by name.
            if( fields.TryGetValue( name, out FieldInfo field ) )
            {
                return field;
            }
            foreach( FieldInfo f in DeclaredFields )
            {
                fields[f.Name] = f;
            }
            if( fields.TryGetValue( name, out field ) )
            {
                return field;
            }
            // GetDeclaredField does not search base types, so the class chain is walked
            // explicitly.
            for( TypeInfo t = typeInfo; t != null; t = t.BaseType?.GetTypeInfo() )
            {
                field = t.GetDeclaredField( name );
                if( field != null )
                {
                    fields[name] = field;
                    return field;
                }
            }
            return null;
        }

        private void ValueOfInit()
        {
            // Order matters here: char and string are handled before the enum check and the
            // reflective valueOf lookup.
            if( type == typeof(char?) || type == typeof(char) )
            {
                valueOfType = VALUE_OF_CHAR;
                return;
            }
            if( type == typeof(string) )
            {
                valueOfType = VALUE_OF_STRING;
                return;
            }
            if( typeInfo.IsSubclassOf( typeof( Enum ) ) )
            {
                valueOfType = VALUE_OF_ENUM;
                return;
            }
            try
            {
                valueOfMethod = type.GetRuntimeMethod( "valueOf", new Type[] {typeof(string)} );
                if( valueOfMethod != null && valueOfMethod.IsStatic )
                {
                    valueOfType = VALUE_OF_METHOD;
                    return;
                }
            }
            catch( Exception )
            {
                //then no valueOf method
            }
            valueOfType = VALUE_OF_STRING;
        }

        /// <summary>
        /// The wrapped class has a static valueOf method to create instance from a string.
        /// </summary>
        /// <returns> true if the class has a valueOf method </returns>
        internal virtual bool HasValueOf()
        {
            // A value of 0 means not yet initialized, because every resolved kind is 1 or higher.
            if( valueOfType == 0 )
            {
                ValueOfInit();
            }
            return valueOfType == VALUE_OF_METHOD;
        }

        /// <summary>
        /// Get a wrapped value.
        /// 
        /// </summary>
        /// <param name="value"> string with the value </param>
        /// <param name="fallBackToString"> if the type is not null and not a numeric, true return the string value, false throw a exception </param>
        /// <returns> the wrapped value </returns>
        internal virtual object ValueOf(String value, bool fallBackToString)
        {
            switch( valueOfType )
            {
                // This covers the uninitialized state 0. ValueOfInit always sets a nonzero kind,
                // so the recursion runs only once.
                default:
                    ValueOfInit();
                    return ValueOf(value, fallBackToString);
                case VALUE_OF_METHOD:
                    try
                    {
                        return valueOfMethod.Invoke(null, new string[]{value});
                    }
                    catch( Exception e )
                    {
                        throw new JsonException( "Value '" + value + "' can't convert to type: " + typeInfo, e );
                    }

                case VALUE_OF_CHAR:
                    // This takes the first character, so an empty string throws
                    // IndexOutOfRangeException.
                    return value[0];

                case VALUE_OF_STRING:
                    if( fallBackToString )
                    {
                        return value;
                    }
                    // Without the string fallback, only the words false and true or an Int32 are
                    // accepted. For example, "12" gives the int 12, and an out-of-range value
                    // throws OverflowException, not JsonException.
                    switch( value )
                    {
                        case "false":
                            return false;
                        case "true":
                            return true;
                    }
                    try
                    {
                        return Convert.ToInt32(value);
                    }
                    catch( FormatException )
                    {
                        throw new JsonException( "Value '" + value + "' can't convert to type: " + typeInfo );
                    }
                case VALUE_OF_ENUM:
                    return Enum.Parse( type, value );
            }
        }

        /// <summary>
        /// The parameterless constructor is cached only after it has succeeded once.
        /// </summary>
        internal virtual object Create()
        {
            if( ctor != null )
            {
                return ctor.Invoke(null);
            }
            try
            {
                ConstructorInfo tctor = GetConstructor( typeInfo, EMPTY_TYPES );
                object result = tctor.Invoke( null );
                ctor = tctor;
                return result;
            }
            catch( Exception)
            {
                // For abstract types or interfaces such as IList<T>, ISet<T> or IDictionary<K,V>,
                // this tries List, HashSet and then Dictionary, using the first that can be
                // assigned to the type.
                if( !TryGetAssignableConstructor( typeof(List<>) ) &&
                    !TryGetAssignableConstructor( typeof(HashSet<>) ) &&
                    !TryGetAssignableConstructor( typeof(Dictionary<,>) ) )
                {
                    throw;
                }
            }
            return ctor.Invoke( null ); //now the ctor should be set that can not be more failed
        }

        /// <summary>
        /// Get the assignable constructor from the genericBaseType by using the generic argument from the current type
        /// </summary>
        /// <param name="genericBaseType"> the base type </param>
        /// <returns> true, if a assignable constructor was found </returns>
        private bool TryGetAssignableConstructor( Type genericBaseType )
        {
            try
            {
                // MakeGenericType throws when the number of type arguments does not match, for
                // example List<> against a two-argument type. That throw counts as no match.
                TypeInfo gtypeInfo = genericBaseType.MakeGenericType( typeInfo.GenericTypeArguments ).GetTypeInfo();
                if( typeInfo.IsAssignableFrom( gtypeInfo ) )
                {
                    ctor = GetConstructor( gtypeInfo, EMPTY_TYPES );
                    return true;
                }
            }
            catch( Exception )
            {
            }
            return false;
        }

        internal virtual FieldInfo[] DeclaredFields
        {
            get
            {
                if( declaredFields == null )
                {
                    FieldInfo[] fields = null;
                    try
                    {
                        // this is a performance optimization for Android.
                        MethodInfo method = typeInfo.GetDeclaredMethod("GetDeclaredFields");
                        if(method != null)
                        {
                            fields = (FieldInfo[]) method.Invoke(null, null);
                        }
                    }
                    catch( Exception)
                    {
                        //if GetDeclaredFields is not optimized
                    }
                    if( fields == null )
                    {
                        // Static and readonly fields are skipped because they are not part of an
                        // object's JSON state.
                        fields = typeInfo.DeclaredFields.Where(f => !f.IsStatic && !f.IsInitOnly).ToArray();
                    }
                    Type baseType = typeInfo.BaseType;
                    if( baseType != null )
                    {
                        // Base-class fields come first in the merged array, so serialization lists
                        // inherited fields before the type's own.
                        FieldInfo[] parentFields = GetWrapper( baseType ).DeclaredFields;
                        if( parentFields.Length != 0 )
                        {
                            FieldInfo[] merged = new FieldInfo[parentFields.Length + fields.Length];
                            parentFields.CopyTo( merged, 0 );
                            fields.CopyTo( merged, parentFields.Length );
                            fields = merged;
                        }
                    }
                    declaredFields = fields;
                }
                return declaredFields;
            }
        }

        internal virtual int JsonType
        {
            get
            {
                // A value of 0 means not computed, and the checks run once per wrapper.
                if( jsonType == 0 )
                {
                    if( typeof(bool) == type || typeof(bool?) == type )
                    {
                        jsonType = JSON_BOOLEAN;
                    }
                    else if( typeof(byte) == type || typeof(byte?) == type )
                    {
                        jsonType = JSON_BYTE;
                    }
                    else if( typeof(sbyte) == type || typeof(sbyte?) == type )
                    {
                        jsonType = JSON_SBYTE;
                    }
                    else if( typeof(short) == type || typeof(short?) == type )
                    {
                        jsonType = JSON_SHORT;
                    }
                    else if( typeof(ushort) == type || typeof(ushort?) == type )
                    {
                        jsonType = JSON_USHORT;
                    }
                    else if( typeof(int) == type || typeof(int?) == type )
                    {
                        jsonType = JSON_INTEGER;
                    }
                    else if( typeof(uint) == type || typeof(uint?) == type )
                    {
                        jsonType = JSON_UINTEGER;
                    }
                    else if( typeof(long) == type || typeof(long?) == type )
                    {
                        jsonType = JSON_LONG;
                    }
                    else if( typeof(ulong) == type || typeof(ulong?) == type )
                    {
                        jsonType = JSON_ULONG;
                    }
                    else if( typeof(float) == type || typeof(float?) == type )
                    {
                        jsonType = JSON_FLOAT;
                    }
                    else if( typeof(double) == type || typeof(double?) == type )
                    {
                        jsonType = JSON_DOUBLE;
                    }
                    else if( typeof(decimal) == type || typeof(decimal?) == type )
                    {
                        jsonType = JSON_NON_QUOTE;
                    }
                    else if( typeof(IDictionary).GetTypeInfo().IsAssignableFrom(typeInfo) )
                    {
                        jsonType = JSON_MAP;
                    }
                    else if( !typeInfo.IsArray && typeof(ICollection).GetTypeInfo().IsAssignableFrom(typeInfo) )
                    {
                        jsonType = JSON_COLLECTION;
                    }
                    else if( IsInstanceOfInterface( typeInfo, typeof( ISet<> ) ) )
                    {
                        jsonType = JSON_COLLECTION;
                    }
                    else if( typeof(string) == type )
                    {
                        jsonType = JSON_QUOTE;
                    }
                    else if( typeof(char) == type || typeof(char?) == type )
                    {
                        jsonType = JSON_CHAR;
                    }
                    else if( typeof(sbyte[]) == type )
                    {
                        jsonType = JSON_BYTES;
                    }
                    else if( typeInfo.IsArray )
                    {
                        jsonType = JSON_ARRAY;
                    }
                    else if( typeInfo.IsSubclassOf( typeof( Enum ) ) )
                    {
                        jsonType = JSON_ENUM;
                    }
                    else if( typeof(DateTime) == type )
                    {
                        jsonType = JSON_DATE;
                    }
                    else if( typeof(TimeSpan) == type )
                    {
                        jsonType = JSON_TIME;
                    }
                    else if( HasValueOf() )
                    {
                        jsonType = JSON_QUOTE;
                    }
                    else
                    {
                        jsonType = JSON_OBJECT;
                    }
                }
                return jsonType;
            }
        }

        internal virtual Type[] TypeArguments
        {
            get
            {
                if( typeArguments == null )
                {
                    typeArguments = typeInfo.GenericTypeArguments;
                }
                // A non-generic type yields null, never an empty array.
                if( typeArguments.Length == 0 )
                {
                    return null;
                }
                return typeArguments;
            }
        }

        internal virtual bool HasGetTypeFor()
        {
            return subTypeResolver != null;
        }

        internal virtual IJsonSubTypeResolver SubTypeResolver
        {
            set => subTypeResolver = value;
        }

        internal virtual Type GetTypeFor( IDictionary<string, object> fieldValues, Dictionary<string, object> extraFieldValues )
        {
            return subTypeResolver.GetTypeFor( fieldValues, extraFieldValues );
        }

        internal virtual void AddItem( object list, object value )
        {
            throw new NotSupportedException();
        }

        internal virtual object ToArray( object sourceList, Type elementClass )
        {
            throw new NotSupportedException();
        }

        private class VoidClassWrapper : ClassWrapper
        {
            public VoidClassWrapper(Type type) : base(type)
            {
            }

            internal override object Create()
            {
                return null;
            }
        }
    }
}
