/*
 * Exercises the bridge to the external comparison engine, the configuration manager and the
 * JSON-RPC conversion used on the wire. Some tests change process-wide state
 * (ProcessConfig.ProcessConsole, ConfigurationManager.Instance.Current) and put the old value
 * back, so later tests see the original setup. The two JSON tests need no engine. One checks the
 * exact request text the engine is sent. The other reads engine answers into typed values,
 * including through a resolver that picks the value type for each dictionary key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using sytavel.Config;
using sytavel.Pdfc;
using sytavel.Pdfc.Config;
using sytavel.Pdfc.Results;
using sytavel.ProcessBridge;
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge.Json;
using sytavel.ProcessBridge.jsonrpc;
using Xunit;

namespace sytavel.Tests
{
    public class BridgeTests
    {
        /// <summary>
        /// Narrows the value type of the key n alone.
        /// </summary>
        private class NumberKeyResolver : JsonTypeResolver
        {
            /// <summary>
            /// Called for each map entry while JSON is read. Returning typeof(int) for key "n"
            /// makes its string value "5" read as the integer 5, while every other key keeps the
            /// declared value type (object in the test below).
            /// </summary>
            protected internal override Type GetMapValueType(object key, Type valueGenericType)
            {
                return "n".Equals(key) ? typeof(int) : valueGenericType;
            }
        }

        [Fact]
        public void EngineStartsAndPassesTheVersionCheck()
        {
            // Reading Bridge.Handler starts the shared engine, so a handler that is not disposed
            // shows that the start and its version check succeeded.
            Assert.False(Bridge.Handler.IsDisposed);
        }

        [Fact]
        public void EngineStartsWithoutConsole()
        {
            // The console is process-wide, so it is saved here and put back in finally even when
            // an assertion fails.
            TextWriter console = ProcessConfig.ProcessConsole;
            ProcessConfig.ProcessConsole = null;
            try
            {
                // A fresh handler is created instead of the shared one, so that starting with a
                // null console is what gets tested; the using block disposes it.
                using (ProcessRequestHandler handler = ProcessRequestHandler.Create())
                {
                    // Asking for the status and reading its "Version" entry proves a full call
                    // round trip works with no console attached.
                    Assert.Equal("1.0", handler.Handle<IDictionary<string, string>>(RefObject.BRIDGE_API_CLASS, "getStatus")["Version"]);
                }
            }
            finally
            {
                ProcessConfig.ProcessConsole = console;
            }
        }

        [Fact]
        public void LicenseActivationIsRefused()
        {
            // Only the message prefix is checked, so any detail the engine adds after it does not
            // affect the test.
            ProcessException ex = Assert.Throws<ProcessException>(() => PDFC.ActivateLicense("any key"));
            Assert.StartsWith("License activation refused", ex.Message);
        }

        [Fact]
        public async Task TemporaryPropertiesFromDictionary()
        {
            Configuration configuration = ConfigurationManager.Instance.SetTemporaryProperties(new Dictionary<string, string> { { "a", "1" } });
            // A value set after creation joins the initial ones. A missing key reads as null
            // instead of throwing, and GetProperties returns exactly the two entries.
            configuration["b"] = "2";
            Assert.Equal("1", configuration["a"]);
            Assert.Null(configuration["c"]);
            Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, await configuration.GetProperties());
            Assert.Equal("Temporary", configuration.ToString());
        }

        [Fact]
        public async Task TemporaryPropertiesFromFileUri()
        {
            string file = Path.Combine(TestData.NewFolder(), "settings.properties");
            // The '#' line is a comment and spaces around '=' are trimmed, so "name" reads "value
            // one" and only two properties exist.
            File.WriteAllText(file, "# settings\nname = value one\nother=2\n");
            Configuration configuration = ConfigurationManager.Instance.SetTemporaryPropertiesFromUri(new Uri(file));
            Assert.Equal("value one", configuration["name"]);
            Assert.Equal(2, (await configuration.GetProperties()).Count);
        }

        [Fact]
        public void CurrentIsSetAndReadBack()
        {
            Configuration previous = ConfigurationManager.Instance.Current;
            Configuration configuration = ConfigurationManager.Instance.SetTemporaryProperties(new Dictionary<string, string>());
            Assert.NotEqual(configuration, previous);
            // Current is shared by the whole process, so the previous value is put back at the end
            // of the test.
            ConfigurationManager.Instance.Current = configuration;
            Assert.Equal(configuration, ConfigurationManager.Instance.Current);
            // Two separate reads of Current compare equal, so repeated reads give back equal
            // configurations.
            Assert.Equal(ConfigurationManager.Instance.Current, ConfigurationManager.Instance.Current);
            ConfigurationManager.Instance.Current = previous;
        }

        [Fact]
        public void ProfileList()
        {
            // Every listed profile must report itself available, and an unknown id must not.
            IList<string> profiles = DefaultProfileID.GetAvailableProfileIDs();
            Assert.True(profiles.Count >= 2);
            Assert.All(profiles, profile => Assert.True(DefaultProfileID.IsAvailable(profile)));
            Assert.False(DefaultProfileID.IsAvailable("no-such-profile"));
        }

        [Fact]
        public void RequestsAreWrittenForTheEngine()
        {
            // The arguments cover each JSON kind: boolean, integer, decimal, a string that needs
            // escapes, null, a list and a dictionary.
            string json = new JsonConvert().ToJson(new JsonRpcRequest("A.b", true, 1, 1.5m, "q\"\\\n\u0001", null, new List<string> { "x" }, new Dictionary<string, string> { { "k", "v" } }));
            Assert.Matches("^\\{\"jsonrpc\":\"2.0\",\"method\":\"A.b\",\"params\":\\[true,1,1\\.5,\"q\\\\\"\\\\\\\\\\\\n\\\\u0001\",null,\\[\"x\"\\],\\{\"k\":\"v\"\\}\\],\"id\":\\d+\\}$", json);
        }

        [Fact]
        public void AnswersAreReadIntoTypedValues()
        {
            JsonConvert convert = new JsonConvert();
            Assert.Equal("q\"\\\n\u00e9/", convert.FromJson<string>("\"q\\\"\\\\\\n\\u00e9\\/\""));
            Assert.Equal(new List<int> { 1, -2 }, convert.FromJson<List<int>>("[1, -2]"));
            Assert.Equal(new sbyte[] { -1, 127 }, convert.FromJson<sbyte[]>("[-1,127]"));
            Assert.Equal("v", convert.FromJson<IDictionary<string, string>>("{\"k\":\"v\"}")["k"]);
            Assert.Equal(new Dictionary<string, object> { { "n", 5 }, { "s", "x" } }, convert.FromJson<IDictionary<string, object>>("{\"n\":\"5\",\"s\":\"x\"}", new NumberKeyResolver()));
            // Bounds arrive as one "1;2;3;4" string that is split into a four-int tuple, and the
            // page string "2" becomes the int 2.
            Diff diff = convert.FromJson<Diff>("{\"bounds\":\"1;2;3;4\",\"page\":\"2\",\"type\":\"Add\"}");
            Assert.Equal(Tuple.Create(1, 2, 3, 4), diff.Bounds);
            Assert.Equal(2, diff.Page);
            // A Diff object with an unknown "size" field and no bounds or type is rejected with
            // JsonException instead of being read in part.
            Assert.Throws<JsonException>(() => convert.FromJson<Diff>("{\"page\":\"2\",\"size\":\"3\"}"));
        }
    }
}
