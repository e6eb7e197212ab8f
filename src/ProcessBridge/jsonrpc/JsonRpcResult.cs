/*
 * Represents a JSON-RPC message from the other side. It is either a reply that carries a result or
 * an error for an id, or a callback request that carries a method and params. GetError turns an
 * error object into a ProcessException, and ThrowErrorIfAny throws it. IsCallback, GetParamType
 * and EvalCallback let the reader type the params and run the callback through CallbackObject. The
 * constructors that take a request build the reply to such a callback and copy its id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using sytavel.ProcessBridge.Callback;

namespace sytavel.ProcessBridge.jsonrpc
{
    internal class JsonRpcResult : JsonRpcPacket
    {
        private object result;
        private Dictionary<string, object> error;
        private object id;
        private string method;
        private JsonRpcParams @params;

        internal object Id
        {
            get
            {
                return id;
            }
        }

        internal object Result
        {
            get
            {
                return result;
            }
        }

        internal JsonRpcResult()
        {
        }

        /// <summary>
        /// This reply reuses the request's id, which lets the sender match it to its call, and it
        /// carries the result value.
        /// </summary>
        internal JsonRpcResult(JsonRpcResult request, object result)
        {
            id = request.id;
            this.result = result;
        }

        /// <summary>
        /// Builds an error reply to a callback, with the message and trace of the exception that the
        /// callback method threw.
        /// </summary>
        internal JsonRpcResult(JsonRpcResult request, Exception ex)
        {
            id = request.id;
            // GetBaseException unwraps to the innermost exception, such as the one inside a
            // TargetInvocationException.
            ex = ex.GetBaseException();
            error = new Dictionary<string, object> { { "code", 0 }, { "message", ex.Message }, { "data", ex.ToString() } };
        }

        public static FieldInfo[] GetDeclaredFields()
        {
            // The user wants to interpret the 'result' field, so the declared fields
            // is empty, so as to bypass reflection

            return new FieldInfo[0];
        }

        internal void ThrowErrorIfAny()
        {
            ProcessException pe = GetError();
            if (pe != null)
                throw pe;
        }

        internal ProcessException GetError()
        {
            if (error != null)
            {
                object temp;

                // Each entry is optional: a missing or null code becomes 0, and a missing message
                // or data stays null.
                int code = error.TryGetValue("code", out temp) && temp != null ? Convert.ToInt32(temp) : 0;
                string message = error.TryGetValue("message", out temp) && temp != null ? temp.ToString() : null;
                string data = error.TryGetValue("data", out temp) && temp != null ? temp.ToString() : null;

                ProcessException pe = new ProcessException(message, code);
                // When data is present, the exception is rebuilt through serialization so that
                // data shows as its remote stack trace.
                if (!string.IsNullOrEmpty(data))
                {
                    SerializationInfo info = new SerializationInfo(typeof(ProcessException), new FormatterConverter());
                    StreamingContext context = new StreamingContext();
                    // GetObjectData fills info with every serialized member. They are copied one
                    // by one into a fresh info, with only RemoteStackTraceString replaced.
                    pe.GetObjectData(info, context);
                    SerializationInfoEnumerator enumerator = info.GetEnumerator();
                    info = new SerializationInfo(typeof(ProcessException), new FormatterConverter());
                    while (enumerator.MoveNext())
                    {
                        string name = enumerator.Name;
                        object value = enumerator.Value;
                        if ("RemoteStackTraceString".Equals(name))
                        {
                            // Only the remote stack trace is interesting
                            value = data + System.Environment.NewLine;
                        }
                        info.AddValue(name, value, enumerator.ObjectType);
                    }
                    // The deserialization constructor builds the final exception from the edited
                    // info.
                    pe = new ProcessException(info, context);
                }
                // Each decoded error is also logged, with its code, to the process console when
                // one is set.
                TextWriter pc = ProcessConfig.ProcessConsole;
                if (pc != null)
                    pc.WriteLine("[" + code + "]" + message + "\n" + pe);

                return pe;
            }
            return null;
        }

        internal Type GetParamType(int idx)
        {
            // Params can only be typed once method has been read, so in the JSON method must come
            // before params.
            if (method == null)
                throw new ProcessException("Parameter in result before JsonRpc method", 0);

            Type[] paramTypes = CallbackObject.GetParamTypes(method);
            // An idx beyond the callback's parameter count throws an IndexOutOfRangeException.
            return paramTypes[idx];
        }

        /// <summary>
        /// A message with a method is a callback request rather than a reply to a request.
        /// </summary>
        internal bool IsCallback()
        {
            return method != null;
        }

        internal object EvalCallback()
        {
            return CallbackObject.EvalCallback(method, @params);
        }
    }
}
