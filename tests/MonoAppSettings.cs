using System.Configuration;
using System.Reflection;
using System.Web;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("JalveTix.Tests.MonoAppSettings", "JalveTix.Tests")]

namespace JalveTix.Tests
{
    /// <summary>
    /// Under Mono, the first HttpUtility encoding outside a web host swaps System.Web's
    /// configuration into ConfigurationManager, whose app settings then come from machine.config
    /// and lack MAINURL. Before any test runs, this lets the swap happen and puts the tests'
    /// own configuration back.
    /// </summary>
    public class MonoAppSettings : XunitTestFramework
    {
        public MonoAppSettings(IMessageSink messageSink) : base(messageSink)
        {
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object testsConfig = configSystem == null ? null : configSystem.GetValue(null);
            HttpUtility.HtmlAttributeEncode("<");
            if (testsConfig != null)
                configSystem.SetValue(null, testsConfig);
        }
    }
}
