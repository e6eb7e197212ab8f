/*
 * Gives access to one remote configuration manager, created the first time Instance is read by
 * passing CLASS and "getInstance" to the base constructor. Current reads or replaces the active
 * Configuration, and the two SetTemporary methods produce Configuration objects from a dictionary
 * or from a URI. Each method that returns a Configuration wraps the task from HandleAsync instead
 * of a finished value.
 */
using sytavel.ProcessBridge;
using sytavel.ProcessBridge.Handler;
using System;
using System.Collections.Generic;

namespace sytavel.Config
{
    public sealed class ConfigurationManager : BridgedObject
    {
        private const String CLASS = "com.inet.config.ConfigurationManager";

        private static ConfigurationManager instance;

        private ConfigurationManager() : base(CLASS, "getInstance")
        {
            
        }

        public static ConfigurationManager Instance
        {
            get
            {
                // The instance is created on the first read, and the same object is returned after
                // that.
                if (instance == null)
                {
                    instance = new ConfigurationManager();
                }
                return instance;
            }
        }

        public Configuration Current 
        {
            get 
            {
                // Each read builds a new wrapper, so two reads give two distinct Configuration
                // objects.
                return new Configuration(HandleAsync<RefObject>(CLASS, "getCurrent", GetReference()));
            }
            set 
            {
                // A null value is sent as a null reference, so GetReference is never called on
                // null.
                RefObject confObject = value == null ? null : value.GetReference();
                HandleAsync<RefObject>(CLASS, "setCurrent", GetReference(), confObject);
            }
        }

        public Configuration SetTemporaryProperties(IDictionary<string, string> props) 
        {
            return new Configuration(HandleAsync<RefObject>(CLASS, "setTemporaryProperties", GetReference(), props));
        }

        public Configuration SetTemporaryPropertiesFromUri(Uri propsURL)
        {
            // Unlike the other calls, this one goes to a separate remote helper class and sends
            // the URI in string form. A null propsURL throws before any call is made.
            return new Configuration(HandleAsync<RefObject>("com.inet.processbridge.handler.BridgeCoreApi", "setTemporaryPropertiesFromURL", GetReference(), propsURL.ToString()));
        }

    }
}
