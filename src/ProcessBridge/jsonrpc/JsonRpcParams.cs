/*
 * Holds the callback parameters carried by a JsonRpcResult as a list of objects.
 */
using System;
using System.Collections.Generic;

namespace sytavel.ProcessBridge.jsonrpc
{
    internal sealed class JsonRpcParams : List<Object>
    {
    }
}
