/*
 * Lets the response side complete or fail a pending request without knowing its result type.
 */
using System;
using sytavel.ProcessBridge.jsonrpc;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * Interface for resolvable task source.
   */
  internal interface IJsonRpcTaskCompletionSource
  {
    void SetResult(JsonRpcResult result);
    void SetException(Exception exception);
  }
}
