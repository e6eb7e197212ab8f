/*
 * Gives the JSON parser runtime types for a JsonRpcResult. The result field takes the type that
 * the pending request expects, and the params field is typed element by element through the packet
 * it belongs to.
 */
using System;
using System.Reflection;
using sytavel.ProcessBridge.Json;
using sytavel.ProcessBridge.jsonrpc;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * This class will resolve the result using the type declared in the pending request
   */
  internal class ResponseTypeResolver : JsonTypeResolver
  {
    private readonly ResponseHandler responseHandler;
    private JsonRpcResult result;

    internal ResponseTypeResolver(ResponseHandler responseHandler)
    {
      this.responseHandler = responseHandler;
    }

    protected internal override Type GetGenericType(object obj, FieldInfo field)
    {
      if (obj.GetType() == typeof(JsonRpcResult))
      {
        switch (field.Name)
        {
          case "result":
            return responseHandler.GetResultType((JsonRpcResult)obj);

          case "params":
            // Remembers the packet being parsed, because its params elements are typed later in
            // GetCollectionValueType.
            result = (JsonRpcResult)obj;
            return typeof(JsonRpcParams);
        }
      }

      return base.GetGenericType(obj, field);
    }

    protected internal override Type GetCollectionValueType(object list, Type elementType)
    {
      if (list.GetType() == typeof(JsonRpcParams))
      {
        // Passes the number of elements already read, which is the index of the next one.
        return result.GetParamType(((JsonRpcParams)list).Count);
      }
      return base.GetCollectionValueType(list, elementType);
    }
  }
}
