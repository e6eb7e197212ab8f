/*
 * Serves as the base for JSON-RPC messages, whose jsonrpc field carries version "2.0".
 */
namespace sytavel.ProcessBridge.jsonrpc
{
    internal class JsonRpcPacket
    {
        private string jsonrpc = "2.0";
    }
}
