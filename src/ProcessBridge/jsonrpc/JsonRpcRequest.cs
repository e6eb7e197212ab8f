/*
 * Holds a JSON-RPC method call with its parameters. Its id comes from a static counter shared by
 * all requests, so ids run 1, 2, 3 and so on.
 */
using System;
using System.Threading;

namespace sytavel.ProcessBridge.jsonrpc
{
    internal class JsonRpcRequest : JsonRpcPacket
    {
        private string method;
        private Object[] @params;
        private Object id;

        private static int counter = 0;

        internal JsonRpcRequest(string method, params object[] parameters)
        {
            this.method = method;
            @params = parameters;
            // Interlocked keeps ids distinct when requests are built on several threads at once.
            id = Interlocked.Increment(ref counter);
        }

        internal Object Id
        {
            get
            {
                return id;
            }
        }
    }
}
