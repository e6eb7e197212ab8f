using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace sytavel.ProcessBridge.Json
{
/// <summary>
/// A helper class to convert from and to Json.<br>
/// If you have unknown fields in your json data you can can save this by using the extraFields parameter that you pass to the FromJson methods of this class.<br>
/// If you a subclass of a interface the class can be detected using a TypeResolver. You can registering a type resolver with the static method <see cref="RegisterTypeResolver(Type, IJsonSubTypeResolver)"/>.
/// </summary>
internal class JsonConvert {
	public virtual T FromJson<T>(Stream input) {
		return FromJson<T>(input, null, null);
	}

	public virtual T FromJson<T>(Stream input, JsonTypeResolver typeResolver) {
		return FromJson<T>(input, null, typeResolver);
	}

	public virtual T FromJson<T>(Stream input, IDictionary<object, IDictionary<string, object>> extraFields, JsonTypeResolver typeResolver) {
		return FromJson<T>( new StreamReader( input, Encoding.UTF8 ), extraFields, typeResolver );
	}

	public virtual T FromJson<T>(string jsonData) {
		return FromJson<T>( new StringReader( jsonData ), null, null );
	}

	public virtual T FromJson<T>(string jsonData, JsonTypeResolver typeResolver) {
		return FromJson<T>( new StringReader( jsonData ), null, typeResolver );
	}

	public virtual T FromJson<T>(string jsonData, IDictionary<object, IDictionary<string, object>> extraFields) {
		return FromJson<T>( new StringReader( jsonData ), extraFields, null );
	}

	public virtual T FromJson<T>(string jsonData, IDictionary<object, IDictionary<string, object>> extraFields, JsonTypeResolver typeResolver) {
		return FromJson<T>( new StringReader( jsonData ), extraFields, typeResolver );
	}

	public virtual T FromJson<T>(TextReader jsonData) {
		return FromJson<T>( jsonData, null, null );
	}

	public virtual T FromJson<T>(TextReader jsonData, JsonTypeResolver typeResolver) {
		return FromJson<T>( jsonData, null, typeResolver );
	}

	public virtual T FromJson<T>(TextReader jsonData, IDictionary<object, IDictionary<string, object>> extraFields) {
		return FromJson<T>(jsonData, extraFields, null);
	}

	public virtual T FromJson<T>(TextReader jsonData, IDictionary<object, IDictionary<string, object>> extraFields, JsonTypeResolver typeResolver) {
		return (T) FromJson( jsonData, typeof( T ), extraFields, typeResolver);
	}

	/// <summary>
	/// A null resolver is replaced by the shared JsonTypeResolver.INSTANCE.
	/// </summary>
	public virtual object FromJson(TextReader jsonData, Type clazz, IDictionary<object, IDictionary<string, object>> extraFields, JsonTypeResolver typeResolver) {
		if (typeResolver == null)
		{
			typeResolver = JsonTypeResolver.INSTANCE;
		}
		return new JsonParser(jsonData, extraFields, typeResolver).ParseValue(clazz);
	}

	public virtual object[] FromJson(TextReader jsonData, Type[] classes) {
		return new JsonParser(jsonData, null, JsonTypeResolver.INSTANCE).ParseValues(classes);
	}

	public virtual string ToJson(object data) {
		StringBuilder buf = new StringBuilder();
		ToJson(data, buf);
		return buf.ToString();
	}

	public virtual void ToJson(object data, StringBuilder builder) {
		ToJson(data, new StringWriter(builder));
	}

	public virtual void ToJson(object value, TextWriter writer) {
		new JsonWriter( writer ).writeValue( value );
	}

	/// <summary>
	/// Only the writer is flushed. The stream stays open for the caller, and the writer uses
	/// StreamWriter's default UTF-8 encoding without a byte order mark.
	/// </summary>
	public virtual void ToJson( object value, Stream output ) {
		StreamWriter writer = new StreamWriter( output );
		ToJson(value, writer);
		writer.Flush();
	}

	/// <summary>
	/// This registration is global. It attaches to the cached wrapper shared by all callers and
	/// threads.
	/// </summary>
	public static void RegisterTypeResolver(Type clazz, IJsonSubTypeResolver resolver) {
		ClassWrapper.GetWrapper(clazz).SubTypeResolver = resolver;
	}
}
}
