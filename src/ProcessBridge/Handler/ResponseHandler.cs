/*
 * Keeps a table from request id to pending completion source. The connector's reader thread hands
 * every parsed packet to HandleResult: a callback is evaluated apart from the reader, and any
 * other packet resolves and removes its source. FireException fails every pending request and
 * records the error, so later registrations throw it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using sytavel.ProcessBridge.jsonrpc;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * Will send the results to the registered task source.
   */
  internal class ResponseHandler
  {
    private Exception fatalError;

    internal ResponseHandler()
    {
      Factory = Task.Factory;
    }

    /// <summary>
    /// Used while a packet is still being parsed, to learn the pending request's result type T. The
    /// source stays registered until HandleResult.
    /// </summary>
    internal Type GetResultType(JsonRpcResult result) {
      object id = NormalizeID(result.Id);
      lock (results)
      {
        IJsonRpcTaskCompletionSource tcs = results[id];
        return tcs.GetType().GetGenericArguments()[0];
      }
    }

    private readonly Dictionary<object, IJsonRpcTaskCompletionSource> results = new Dictionary<object, IJsonRpcTaskCompletionSource>();

    /// <summary>
    /// Callbacks run on the thread pool so the reader thread can keep reading. A callback may
    /// itself issue requests whose replies that same thread must deliver. A callback that throws
    /// is answered with the error.
    /// </summary>
    private async void HandleCallbackAsync(JsonRpcResult result)
    {
      await Task.Run(() =>
      {
        JsonRpcResult answer;
        try
        {
          object callbackResult = result.EvalCallback();
          answer = new JsonRpcResultValue(result, callbackResult);
        }
        catch (Exception ex)
        {
          answer = new JsonRpcResultError(result, ex);
        }
        Bridge.Handler.SendCallbackAnswer(answer);
      });
    }

    internal void HandleResult(JsonRpcResult result)
    {
      if (result.IsCallback())
      {
        HandleCallbackAsync(result);
        return;
      }

      object id = NormalizeID(result.Id);
      lock (results)
      {
        IJsonRpcTaskCompletionSource tcs = results[id];
        // Removing the source before resolving it means each id is completed only once. An unknown
        // id throws KeyNotFoundException on the reader thread.
        results.Remove(id);
#pragma warning disable CS0618 // Obsolet
        tcs.SetResult(result);
#pragma warning restore CS0618 // Obsolet
      }
    }

    /// <summary>
    /// Boxed ids of different numeric types are not equal as keys, so a long 7 and an int 7 are
    /// both turned into int 7.
    /// </summary>
    private object NormalizeID(object id)
    {
      return Convert.ToInt32(id);
    }

    internal void FireException(Exception ex)
    {
      lock (results)
      {
        // Kept so that RegisterTaskCompletionSource rejects any request made after the connection
        // has failed.
        fatalError = ex;
        foreach (IJsonRpcTaskCompletionSource tcs in results.Values)
        {
          tcs.SetException(ex);
        }
        results.Clear();
      }
    }

    internal void RegisterTaskCompletionSource(object id, IJsonRpcTaskCompletionSource source)
    {
      id = NormalizeID(id);
      lock (results)
      {
        if (fatalError != null)
        {
          ExceptionDispatchInfo.Capture(fatalError).Throw();
        }
        results[id] = source;
      }
    }

    internal TaskFactory Factory { get; }
  }
}
