using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using sytavel.ProcessBridge.Handler;

namespace sytavel.ProcessBridge.Callback
{
  /**
   * Base implementation for all callback objects from the Bridge Process to this wrapper.
   */
  class CallbackObject : BridgedObject {

    /// <summary>
    /// Caches keyed by "Class.method": parameter types, method info, and live callback instances
    /// keyed by their Java reference.
    /// </summary>
    private static readonly ConcurrentDictionary<string, Type[]> PARAM_TYPES = new ConcurrentDictionary<string, Type[]>();
    private static readonly ConcurrentDictionary<string, MethodInfo> METHODS = new ConcurrentDictionary<string, MethodInfo>();
    private static readonly ConcurrentDictionary<RefObject, Object> CALLBACKS = new ConcurrentDictionary<RefObject, Object>();

    /**
     * Register the callback after it was created on Java side
     */
    internal CallbackObject(string className, string method) : base(className, method)
    {
      // Blocks until the Java side has created the peer, so callbacks for it can find this
      // instance.
      CALLBACKS.TryAdd(GetReference(), this);
    }

    /**
     * RefObject was finalized, remove the callback object.
     */
    internal static void FinalizeRefObject(RefObject refID)
    {
      CALLBACKS.TryRemove(refID, out _);
    }

    /**
     * Recives the parameter types of the method to support object types with little information
     * like Boolean and Byte. Most of the Object types will not need there this.
     */
    internal static Type[] GetParamTypes(string method)
    {
      if (!PARAM_TYPES.TryGetValue(method, out Type[] result))
      {
        // A method string "OutputStreamCallback.Write" maps to the class
        // sytavel.ProcessBridge.Callback.OutputStreamCallback and the member Write.
        int classSeperator = method.LastIndexOf('.');
        string className = "sytavel.ProcessBridge.Callback." + method.Substring(0, classSeperator);
        Type type = Type.GetType(className);
        if (type == null)
        {
          throw new ProcessException("Callback class was not found: " + className);
        }
        string methodName = method.Substring(classSeperator + 1);
        MethodInfo mi = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
        if (mi == null)
        {
          throw new ProcessException("Method '" + methodName + "' was not found in class " + className);
        }
        mi = METHODS.GetOrAdd(method, mi);
        ParameterInfo[] parameters = mi.GetParameters();
        int offset;
        if (mi.IsStatic)
        {
          result = new Type[parameters.Length];
          offset = 0;
        } else
        {
          // Instance methods get a leading RefObject slot that identifies the target callback.
          result = new Type[parameters.Length + 1];
          result[0] = typeof(RefObject);
          offset = 1;
        }
        for (int i = 0; i < parameters.Length; i++)
        {
          result[i + offset] = parameters[i].ParameterType;
        }
        result = PARAM_TYPES.GetOrAdd(method, result);
      }
      return result;
    }

    internal static object EvalCallback(string method, List<object> parameters)
    {
      // Relies on GetParamTypes having already cached this method while the parameters were
      // parsed.
      METHODS.TryGetValue(method, out MethodInfo mi);
      object instance;
      if (mi.IsStatic)
      {
        instance = null;
      } else
      {
        if (!CALLBACKS.TryGetValue((RefObject)parameters[0], out instance))
        {
          throw new ProcessException("Callback object not found for method '" + method);
        }
        // Removes the target reference so that only the real arguments are passed to Invoke.
        parameters.RemoveAt(0);
      }
      return mi.Invoke(instance, parameters.ToArray());
    }
  }
}
