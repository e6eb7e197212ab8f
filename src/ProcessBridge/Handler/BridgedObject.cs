using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using sytavel.ProcessBridge.Json;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * Base for all "remote controls" by this Bridge. It has the capability of forwarding
   * request using the Java Process. Errors will be thrown directly or propagate by this
   * objects use.
   * 
   * The used Java Process Request is identifed by the className + method of the RPC.
   */
  public abstract class BridgedObject
  {
    /**
     * A connection to the referred Java Object in the Bridge Process.
     */
    internal Task<RefObject> ReferenceTask { get; set; }
    /**
     * Last async call that will be awaited before async or sync calls.
     */
    private Task lastAsyncTask;

    /// <summary>
    /// Creates the Java object asynchronously. The reference resolves when the reply arrives.
    /// </summary>
    internal BridgedObject(string className, string method, params object[] parameters) : this(Bridge.Handler.HandleAsync<RefObject>(className, method, parameters))
    {
    }

    internal BridgedObject(Task<RefObject> reference)
    {
      ReferenceTask = reference;
    }

    /**
     * Give access to the referred RefObject. If the connection is not already connected
     * this method forces a waiting call!
     *
     * This is usefull for common java methods like compareTo, equal, hashCode.
     */
    internal RefObject GetReference()
    {
      try
      {
        return ReferenceTask.Result;
      }
      catch (AggregateException e)
      {
        ExceptionDispatchInfo.Capture(e.InnerExceptions.First()).Throw();
        throw; // Cannot be reached but is required anyways.
      }
    }

    /**
     * Send a request to the Java Process and wait for an answer
     */
    internal T Handle<T>(string className, string method, params object[] parameters)
    {
      // A synchronous call first waits for every queued async call and rethrows the first fault
      // among them.
      WaitPreviousCalls();
      ThrowIfExceptional(lastAsyncTask);
      return Bridge.Handler.Handle<T>(className, method, parameters);
    }

    /**
     * Send a request to the Java Process but don't wait for an answer
     */
    internal Task<T> HandleAsync<T>(string className, string method, params object[] parameters)
    {
      // The request is sent right away. Only the task returned to the caller is chained behind the
      // previous call.
      Task<T> origResult = Bridge.Handler.HandleAsync<T>(className, method, parameters);
      if (lastAsyncTask != null)
      {
        if (lastAsyncTask.IsCompleted)
        {
          ThrowIfExceptional(lastAsyncTask);
        }
        else
        {
          Task<T> result = origResult;
          // Explicit capture for non synchronous call, to detach from the object on second call.
          Task lastTask = lastAsyncTask;
          origResult = lastAsyncTask.ContinueWith(_ =>
          {
            ThrowIfExceptional(lastTask);
            // If the earlier call failed, this task fails with that error instead of returning its
            // own result.
            return result.GetAwaiter().GetResult();
          });
        }
      }
      lastAsyncTask = origResult;
      return origResult;
    }

    private static void ThrowIfExceptional(Task task)
    {
      if (task != null && task.IsFaulted)
      {
        ExceptionDispatchInfo.Capture(task.Exception.InnerExceptions.First()).Throw();
      }
    }

    /**
     * Wait for all async task with RPC calls.
     */
    internal void WaitPreviousCalls()
    {
      if (lastAsyncTask != null)
      {
        // GetResult rethrows the original exception of a failed call instead of an
        // AggregateException.
        lastAsyncTask.GetAwaiter().GetResult();
      }
    }

    /**
     * Check object identity in the bridge process
     */
    public override bool Equals(object obj)
    {
      // Objects of different concrete types are never equal. Comparing two objects may block until
      // both references have resolved.
      if (obj == null || obj.GetType() != GetType())
      {
        return false;
      }

      BridgedObject other = (BridgedObject)obj;
      return ReferenceTask != null && other.ReferenceTask != null && GetReference().Equals(other.GetReference());
    }

    public override int GetHashCode()
    {
      return ReferenceTask != null ? GetReference().GetHashCode() : 0;
    }
  }
}
