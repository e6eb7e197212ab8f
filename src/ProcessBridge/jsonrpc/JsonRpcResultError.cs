using System;
using System.Linq;
using System.Reflection;

namespace sytavel.ProcessBridge.jsonrpc
{
    // The error reply to a callback: like 'JsonRpcResultValue', it names its declared fields, and
    // writes the error in place of the result.
    internal class JsonRpcResultError : JsonRpcResult
    {
        internal JsonRpcResultError(JsonRpcResult request, Exception ex)
            : base(request, ex)
        {
        }

        public static FieldInfo[] GetDeclaredFields()
        {
            return typeof(JsonRpcResult).GetTypeInfo().DeclaredFields.Where(f => f.Name.Equals("id") || f.Name.Equals("error")).ToArray();
        }
    }
}
