/*
 * Static lookups of profile IDs on the remote class, made through the shared Bridge.Handler with
 * no object reference.
 */
using sytavel.ProcessBridge;
using sytavel.ProcessBridge.Handler;
using System;
using System.Collections.Generic;


namespace sytavel.Pdfc.Config
{
    public static class DefaultProfileID
    {
        private const String CLASS = "com.inet.pdfc.config.DefaultProfileID";

        public static IList<String> GetAvailableProfileIDs()
        {
            return sytavel.ProcessBridge.Handler.Bridge.Handler.Handle<IList<string>>(CLASS, "getAvailableProfileIDs");
        }

        /// <summary>
        /// A synchronous call that passes the ID string on unchanged.
        /// </summary>
        public static bool IsAvailable(String id)
        {
            return sytavel.ProcessBridge.Handler.Bridge.Handler.Handle<bool>(CLASS, "isAvailable", id);
        }
    }
}
