using sytavel.ProcessBridge.Handler;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * A reference to an Java Object of the bridge process. It has the unique id and a uuid to
   * identify itself.
   */
  public sealed class RefObject
#pragma warning disable CS0169 // unused field
#pragma warning disable CS0414 // unused field like
  {
#pragma warning restore CS0169
#pragma warning restore CS0414
    /*
     * This access is implemented via reflection fiddling in JsonConvert.
     */
    internal const string BRIDGE_API_CLASS = "com.inet.processbridge.handler.BridgeCoreApi";
    private int id;
    private string uuid;

    /// <summary>
    /// Identity is the uuid only, so two RefObjects for the same Java object are equal even when
    /// their ids differ.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null || obj.GetType() != GetType())
      {
        return false;
      }

      RefObject other = (RefObject)obj;
      return uuid == other.uuid;
    }

    public override int GetHashCode()
    {
      return uuid.GetHashCode();
    }

    /// <summary>
    /// Runs on the finalizer thread. It sends an async release request without waiting, and sends
    /// nothing once the connection is closed.
    /// </summary>
    ~RefObject()
    {
      // Release the reference on Java side.
      ProcessRequestHandler handler = Bridge.Handler;
      if (!handler.IsDisposed)
      {
        handler.HandleAsync<object>(BRIDGE_API_CLASS, "finalize", this);
      }
    }
  }
}
