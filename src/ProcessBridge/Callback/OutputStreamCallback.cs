/*
 * Gives the bridge process a write target: bytes it sends through the callback are written to a
 * wrapped .NET Stream.
 */
using System;
using System.IO;

namespace sytavel.ProcessBridge.Callback
{
  class OutputStreamCallback : CallbackObject
  {
    private readonly Stream stream;

    internal OutputStreamCallback(Stream stream) : base("com.inet.processbridge.callback.OutputStreamCallback", "<init>")
    {
      this.stream = stream;
    }

    internal void WriteByte(byte value)
    {
      stream.WriteByte(value);
    }

    internal void Write(sbyte[] buffer)
    {
      // The cast reuses the signed byte array as byte[], because both element types are one byte
      // wide.
      stream.Write((byte[])(Array)buffer, 0, buffer.Length);
    }

    internal void Close()
    {
      stream.Close();
    }
  }
}
