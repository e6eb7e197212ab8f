using System.Collections.Generic;
using sytavel.Config;
using sytavel.Pdfc;
using sytavel.Pdfc.Config;
using sytavel.ProcessBridge;
using Xunit;

namespace sytavel.Tests
{
    public class BridgeTests
    {
        [Fact]
        public void ConfigurationPutAndGet()
        {
            Configuration configuration = ConfigurationManager.Instance.SetTemporaryProperties(new Dictionary<string, string> { { "a", "1" } });
            configuration["b"] = "2";
            Assert.Equal("2", configuration["b"]);
            Assert.Equal("Temporary", configuration.FullName());
        }

        [Fact]
        public void LicenseActivationIsRefused()
        {
            ProcessException ex = Assert.Throws<ProcessException>(() => PDFC.ActivateLicense("key"));
            Assert.Contains("refused", ex.Message);
        }

        [Fact]
        public void Profiles()
        {
            Assert.Equal(new[] { "DEFAULT", "TEXT_IGNORE_CASE" }, DefaultProfileID.GetAvailableProfileIDs());
        }
    }
}
