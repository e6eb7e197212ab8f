using System;
using sytavel.ProcessBridge.jsonrpc;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * Transport abstraction to handle external connections between this wrapper and the bridge process.
   */
  internal interface IProcessConnector : IDisposable
  {
    /// <summary>
    /// May be called from any thread. The first call also starts the reading side.
    /// </summary>
    void Send(JsonRpcPacket request);

    bool IsDisposed { get; }
  }
}
