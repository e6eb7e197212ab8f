using System;
using System.Linq;
using System.Reflection;

namespace sytavel.ProcessBridge.jsonrpc
{
    // Because 'JsonRpcResult' interprets the result object itself, it does so lazily.
    // This class is for when the the declared fields need to be used, because the
    // result is just a value.
    internal class JsonRpcResultValue : JsonRpcResult
    {
        internal JsonRpcResultValue(JsonRpcResult request, object result)
            : base(request, result)
        {
        }

        public static FieldInfo[] GetDeclaredFields()
        {
            TypeInfo jrr = typeof(JsonRpcResult).GetTypeInfo();
            return new FieldInfo[]
            {
                jrr.DeclaredFields.Single(f => f.Name.Equals("id")),
                jrr.DeclaredFields.Single(f => f.Name.Equals("result"))
            };
        }
    }
}
