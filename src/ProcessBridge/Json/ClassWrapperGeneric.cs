/*
 * Typed ClassWrapper whose T is a collection's element type, so AddItem and ToArray can cast an
 * untyped list to ICollection<T>. GetWrapper builds it with the element type for single-argument
 * collections and with object otherwise.
 */
using System;
using System.Collections.Generic;

namespace sytavel.ProcessBridge.Json
{
    /// <summary>
    /// ClassWrapperGeneric provides a common API for reflection services that because of generic are typed.
    /// </summary>
    internal class ClassWrapperGeneric<T> : ClassWrapper
    {
        internal ClassWrapperGeneric( Type type ) : base( type )
        {
        }

        internal override void AddItem( object list, object value )
        {
            ( (ICollection<T>) list ).Add( (T) value );
        }

        internal override object ToArray( object sourceList, Type elementClass )
        {
            ICollection<T> list = (ICollection<T>) sourceList;
            int length = list.Count;
            // The array's element type comes from elementClass, not T, so SetValue throws for any
            // value it cannot store.
            Array result = Array.CreateInstance( elementClass, length );
            int index = 0;
            foreach( T value in list )
            {
                result.SetValue( value, index++ );
            }
            return result;
        }
    }
}
