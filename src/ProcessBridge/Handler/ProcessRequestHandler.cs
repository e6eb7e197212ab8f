/*
 * Starts the Java bridge process and talks to it through a StreamConnector over its standard input
 * and output. Each request is registered with the ResponseHandler under its id before it is sent,
 * so that the reply read on the connector's thread completes the matching task. The constructor
 * checks the bridge's version before it returns a handler. Dispose closes the connection, waits
 * briefly for the process to exit and releases it, and is also hooked to process exit or
 * application domain unload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using sytavel.ProcessBridge.jsonrpc;

namespace sytavel.ProcessBridge.Handler
{
  /**
   * Main wrapper which handles a java Process
   */
  internal class ProcessRequestHandler : IDisposable
  {
    private Process process;
    private IProcessConnector conn;
    private readonly ResponseHandler responseHandler;
    /// <summary>
    /// Collects standard error lines only while starting up, so that an early crash message can
    /// include them; it is set to null after the version check.
    /// </summary>
    private StringBuilder initialConsole;

    private ProcessRequestHandler()
    {
      process = new Process();
      ProcessStartInfo info = process.StartInfo;

      info.FileName = new JavaFinder().GetJavaExecutable();
      info.Arguments = ProcessConfig.ProcessArguments;
      info.CreateNoWindow = true;
      info.WindowStyle = ProcessWindowStyle.Hidden;
      info.UseShellExecute = false;
      info.RedirectStandardOutput = true;
      info.RedirectStandardInput = true;
      info.StandardOutputEncoding = Encoding.UTF8;
      info.WorkingDirectory = ProcessConfig.BaseDirectory;

      // Standard error is captured only when a console is configured; without one it is not
      // redirected here.
      TextWriter processConsole = ProcessConfig.ProcessConsole;
      if (processConsole != null)
      {
        info.RedirectStandardError = true;
        info.StandardErrorEncoding = Encoding.UTF8;
        processConsole.WriteLine(info.FileName + " " + info.Arguments);
      }

      process.Start();

      if (info.RedirectStandardError)
      {
        initialConsole = new StringBuilder();
        // Runs as a background thread, so it does not keep the host alive, and ends when ReadLine
        // returns null at the end of the stream.
        new Thread(() =>
        {
          Thread.CurrentThread.IsBackground = true;
          Thread.CurrentThread.Name = "Redirect Bridge Console";
          StreamReader standardError = process.StandardError;

          while (true)
          {
            string line = standardError.ReadLine();
            if (line == null)
            {
              break;
            }

            // The console is read again for each line, so a console cleared after startup just
            // stops receiving output.
            ProcessConfig.ProcessConsole?.WriteLine(line);
            // The null check is needed because initialConsole is dropped once startup has
            // finished.
            initialConsole?.Append('\n').Append(line);
          }
        }).Start();
      }

      responseHandler = new ResponseHandler();
      StreamReader input = process.StandardOutput;
      input = new StreamReader(input.BaseStream, Encoding.UTF8);

      // With a JVM agent argument the process may print plain text on standard output ahead of the
      // JSON. Characters are drained while Peek reports more, so the JSON reader does not get
      // them, and they are echoed when a console is set.
      if (info.Arguments.Contains("-agentlib:"))
      {
        StringBuilder builder = new StringBuilder();
        while (input.Peek() >= 0)
        {
          builder.Append((char)input.Read());
        }
        if (builder.Length > 0 && processConsole != null)
        {
          processConsole.WriteLine(builder.ToString());
        }
      }

      conn = new StreamConnector(input, new StreamWriter(process.StandardInput.BaseStream, Encoding.UTF8), responseHandler, this);

      // The default domain raises ProcessExit and other domains raise DomainUnload; either one
      // disposes the handler, so the Java process is shut down with its host.
      EventHandler exitHandler = (o, a) => Dispose();
      AppDomain domain = AppDomain.CurrentDomain;
      if (domain.IsDefaultAppDomain())
      {
        domain.ProcessExit += exitHandler;
      }
      else
      {
        domain.DomainUnload += exitHandler;
      }

      // This is the first request, so it also starts the reader thread. A mismatch disposes the
      // pipes and the process, then throws out of the constructor, and no handler is returned.
      try
      {
        CheckVersion();
      }
      catch
      {
        Dispose();
        throw;
      }
      initialConsole = null;
    }

    private void CheckVersion()
    {
      // The indexers throw KeyNotFoundException for a missing key. ApplicationName is read only to
      // require that it is present.
      IDictionary<string, string> status = Handle<IDictionary<string, string>>("com.inet.processbridge.handler.BridgeCoreApi", "getStatus");

      string version = status["Version"];
      _ = status["ApplicationName"];
      string plugins = status["PluginVersions"];

      // The key is the last entry of NeededPlugins. The first PluginVersions entry that starts
      // with it is used, and one separator character after the key is skipped: key "p" and entry
      // "p 4.1.0" give 4.1.0.
      string pluginKey = ProcessConfig.NeededPlugins.Split(',').Last();
      Version pluginVersion = null;
      foreach (string plugin in plugins.Split(','))
      {
        if (plugin.StartsWith(pluginKey))
        {
          pluginVersion = Version.Parse(plugin.Substring(pluginKey.Length + 1));
          break;
        }
      }

      Version expected = Assembly.GetExecutingAssembly().GetName().Version;
      // Leading spaces and anything after the first space are dropped, so " 5.2.7 extra" parses as
      // 5.2.7.
      version = version.TrimStart().Split(' ')[0];
      Version actual = Version.Parse(version);
      if (expected.Major != actual.Major || expected.Minor != actual.Minor)
      {
        throw new ProcessException("Process version mismatch, expected: " + expected + ", received: " + actual);
      }

      // A missing plugin entry counts as a mismatch too.
      if (pluginVersion == null || expected.Major != pluginVersion.Major || expected.Minor != pluginVersion.Minor)
      {
        throw new ProcessException("Process version mismatch with plugin " + pluginKey + ", expected: " + expected + ", received: " + pluginVersion);
      }
    }

    internal string InitialJavaConsole => initialConsole?.ToString() ?? "";

    internal static ProcessRequestHandler Create()
    {
      return new ProcessRequestHandler();
    }

    /// <summary>
    /// Delegates to the connector, which also reports disposed once standard input can no longer be
    /// written.
    /// </summary>
    internal bool IsDisposed => conn.IsDisposed;

    public void Dispose()
    {
      conn.Dispose();
      try
      {
        // Closing the connection first gives the process its cue to end. WaitForExit throws
        // InvalidOperationException when no process is associated, which is ignored.
        process.WaitForExit(1000);
      }
      catch (InvalidOperationException)
      {
        // Java process was not running (there were errors while starting it?)
      }
      process.Dispose();
    }

    /**
     * Request an object reference and wait for fulfillment
     */
    internal T Handle<T>(string className, string method, params object[] parameters)
    {
      if (IsDisposed) {
        throw new ObjectDisposedException("ProcessRequestHandler", "Cannot handle request after the handler has been disposed");
      }
      try
      {
        // Blocks on the task, then unwraps the AggregateException so the caller gets the original
        // exception with its stack trace.
        return HandleAsync<T>(className, method, parameters).Result;
      }
      catch (AggregateException e)
      {
        ExceptionDispatchInfo.Capture(e.InnerExceptions.First()).Throw();
        throw; // Cannot be reached but is required anyways.
      }
    }

    /**
     * Request an object reference and return a task to be fullfilled
     */
    internal Task<T> HandleAsync<T>(string className, string method, params object[] parameters)
    {
      if (IsDisposed)
      {
        throw new ObjectDisposedException("ProcessRequestHandler", "Cannot handle request after the handler has been disposed");
      }
      // The source is registered before Send, so a reply that arrives at once still finds it. If
      // registration throws because of an earlier fatal error, nothing is sent.
      JsonRpcTaskCompletionSource<T> source = new JsonRpcTaskCompletionSource<T>();
      JsonRpcRequest request = new JsonRpcRequest(className + '.' + method, parameters);
      responseHandler.RegisterTaskCompletionSource(request.Id, source);
      conn.Send(request);
      return source.Task;
    }

    /// <summary>
    /// Callback answers use the same connection but register nothing, since no reply to them is
    /// expected.
    /// </summary>
    internal void SendCallbackAnswer(JsonRpcResult answer)
    {
      conn.Send(answer);
    }
  }
}
