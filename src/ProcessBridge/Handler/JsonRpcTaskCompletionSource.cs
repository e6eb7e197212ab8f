using System;
using System.Threading.Tasks;
using sytavel.ProcessBridge.jsonrpc;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * Extended TaskCompletionSource that can fulfill itself from a JsonRpcResult.
   */
  internal class JsonRpcTaskCompletionSource<T> : TaskCompletionSource<T>, IJsonRpcTaskCompletionSource
  {
    /// <summary>
    /// Continuations run asynchronously so that code awaiting the result does not run on the reader
    /// thread while it holds the results lock.
    /// </summary>
    internal JsonRpcTaskCompletionSource() : base(TaskCreationOptions.RunContinuationsAsynchronously)
    {
    }

    /**
     * Takes the result value of a matching response and maps it to this task or rethow the
     * remote exception back to the caller.
     */
    public void SetResult(JsonRpcResult result)
    {
      try
      {
        result.ThrowErrorIfAny();
        object rawResult = result.Result;
        // A null result becomes default(T). For a value type, such as an int, that gives 0.
        if (rawResult == null)
        {
          rawResult = default(T);
        }
        if (!(rawResult is T))
        {
          // Converts numeric JSON values to the requested type, for example a long to an int. A
          // failed conversion faults the task instead of the reader thread.
          rawResult = Convert.ChangeType(rawResult, typeof(T), null);
        }
        SetResult((T)rawResult);
      }
      catch(Exception ex)
      {
        SetException(ex);
      }
    }

    void IJsonRpcTaskCompletionSource.SetException(Exception exception)
    {
      SetException(exception);
    }
  }
}
