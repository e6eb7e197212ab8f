/*
 * Carries JSON-RPC packets over the process's standard streams. Send serializes a packet and
 * writes it under a lock. The first Send also starts the one reader thread, which parses responses
 * and hands them to the ResponseHandler. When reading fails, every pending request is failed with
 * that error and the connector disposes itself.
 */
using System;
using System.IO;
using System.Threading;
using sytavel.ProcessBridge.Json;
using sytavel.ProcessBridge.jsonrpc;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * Connector implementation that use the stdin and stdout of the Process. 
   */
  internal class StreamConnector : IProcessConnector
  {
    readonly private JsonConvert jsonConvert = new JsonConvert();
    private readonly StreamReader input;
    private readonly StreamWriter output;
    private readonly ResponseHandler responseHandler;
    /// <summary>
    /// Guarded by the output lock, together with the thread start.
    /// </summary>
    private bool isInit;
    private bool isDisposeCalled;
    private readonly ProcessRequestHandler processHandler;

    internal StreamConnector(StreamReader input, StreamWriter output, ResponseHandler responseHandler, ProcessRequestHandler processHandler)
    {
      this.input = input;
      this.output = output;
      this.responseHandler = responseHandler;
      this.processHandler = processHandler;
    }

    /// <summary>
    /// Also true once the underlying stream can no longer be written, for example after output is
    /// closed.
    /// </summary>
    public bool IsDisposed => isDisposeCalled || !output.BaseStream.CanWrite;

    /// <summary>
    /// The owner and the reader thread both dispose, so only the first call closes. Standard input
    /// goes first: the process then ends, and a read still waiting on its output returns.
    /// </summary>
    public void Dispose()
    {
      lock (output)
      {
        if (isDisposeCalled)
        {
          return;
        }
        isDisposeCalled = true;
        output.Dispose();
      }
      input.Dispose();
    }

    public void Send(JsonRpcPacket request)
    {
      String json = jsonConvert.ToJson(request);
      lock (output)
      {
        if (!isInit)
        {
          // Starting the thread inside the lock ensures at most one reader, started by whichever
          // request is sent first.
          new Thread(ExecuteReadLoop) { IsBackground = true, Name = "Stream Process Connector" }.Start();
          isInit = true;
        }
        // Holding the lock keeps packets from concurrent senders from interleaving, and Flush
        // pushes each packet out at once.
        output.Write(json);
        output.Flush();
      }
    }

    private void ExecuteReadLoop()
    {
      try
      {
        try
        {
          while (true)
          {
            // A new resolver is made for each packet because it keeps per-packet state.
            JsonRpcResult result = jsonConvert.FromJson<JsonRpcResult>(input, new ResponseTypeResolver(responseHandler));
            // A packet without an id cannot be matched to a request, so its error is thrown if it
            // has one, and a generic error otherwise.
            if (result.Id == null)
            {
              result.ThrowErrorIfAny();
              throw new Exception("Invalid JSON Response");
            }
            responseHandler.HandleResult(result);
          }
        }
        catch (EndOfStreamException e)
        {
          // The end of output means the process has stopped, so the captured startup console is
          // added to the message.
          throw new IOException("External process terminate unexpected. See the console output for details." + processHandler.InitialJavaConsole, e);
        }
      }
      catch (Exception e)
      {
        // Errors are logged only when neither a dispose nor a shutdown was already under way.
        if (!isDisposeCalled && !Environment.HasShutdownStarted)
        {
          ProcessConfig.ProcessConsole?.WriteLine(e);
        }
        responseHandler.FireException(e);
      } finally {
        this.Dispose();
      }
    }
  }
}
