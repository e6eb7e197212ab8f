/*
 * Wraps a remote configuration object reached through the process bridge, and each member forwards
 * a call on the remote class in CLASS together with the handle from GetReference. Reads use
 * synchronous Handle calls, while GetProperties and the indexer setter use HandleAsync.
 */
using sytavel.ProcessBridge;
using sytavel.ProcessBridge.Handler;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace sytavel.Config
{
    public class Configuration : BridgedObject
    {
        private const String CLASS = "com.inet.config.Configuration";

        /// <summary>
        /// The handle is a task, so a Configuration can be built directly from a HandleAsync
        /// result, as ConfigurationManager does.
        /// </summary>
        internal Configuration(Task<RefObject> handle) : base(handle)
        {
        }

        public Task<IDictionary<string, string>> GetProperties() 
        {
            return HandleAsync<IDictionary<string, string>>(CLASS, "getProperties", GetReference());
        }

        public string this[string key]
        {
            get
            {
                return Handle<string>(CLASS, "get", GetReference(), key);
            }

            set
            {
                // The task returned by HandleAsync is not awaited here.
                HandleAsync<string>(CLASS, "put", GetReference(), key, value);
            }
        }

        public String FullName() 
        {
            return Handle<string>(CLASS, "toString", GetReference());
        }
        /// <summary>
        /// Goes through FullName to the remote toString, so formatting or logging a Configuration
        /// makes a bridge call each time.
        /// </summary>
        public override string ToString() 
        {
            return FullName();
        }
    }
}
