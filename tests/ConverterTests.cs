/*
 * Checks the three type converters directly. EnumDescConverter is found through TypeDescriptor
 * from the attribute on Priority, while StringArrayConverter and TraceSettingsConverter are
 * created as instances. The assembly attribute turns off parallel test runs for the whole test
 * assembly, and that also covers the dialog tests, which share static data sources and
 * Application.OpenForms.
 */
using System.ComponentModel;
using System.Diagnostics;

using Xunit;

using ZENMETRA.Common.Types.Settings;
using ZENMETRA.Platform.Desktop.Editors;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENMETRA.Platform.Desktop.Tests {
  [TypeConverter(typeof(EnumDescConverter))]
  public enum Priority {
    [Description("Yüksek")] High,
    Low
  }

  public class ConverterTests {
    [Fact]
    public void EnumDescConverter_ShowsDescriptionsAndParsesThemOrTheName() {
      var converter = TypeDescriptor.GetConverter(typeof(Priority));
      Assert.Equal("Yüksek", converter.ConvertToString(Priority.High));
      Assert.Equal("Low", converter.ConvertToString(Priority.Low));
      Assert.Equal(Priority.High, converter.ConvertFromString("Yüksek"));
      Assert.Equal(Priority.High, converter.ConvertFromString("High"));
      // Unknown text is expected back as the same string, rather than as an exception or a default
      // member.
      Assert.Equal("Foo", converter.ConvertFromString("Foo"));
    }

    [Fact]
    public void StringArrayConverter_JoinsWithCommas() {
      var converter = new StringArrayConverter();
      Assert.Equal("a,b c", converter.ConvertToString(new[] { "a", "b c" }));
      Assert.Equal(string.Empty, converter.ConvertToString(null));
    }

    [Fact]
    public void TraceSettingsConverter_ShowsObjectOrJsonAsOneLine() {
      var converter = new TraceSettingsConverter();
      var settings = new NTraceSettings { TraceLevel = TraceLevel.Verbose, EnableFileLog = true };
      // A settings object and its JSON form are expected to render alike, and JSON null to give an
      // empty string.
      Assert.Equal("İzleme Detayı:Verbose;Dosyadan İzleme;", converter.ConvertToString(settings));
      Assert.Equal("İzleme Detayı:Error;Konsoldan İzleme",
                   converter.ConvertToString("{\"TraceLevel\":\"Error\",\"EnableConsoleLog\":true}"));
      Assert.Equal(string.Empty, converter.ConvertToString("null"));
    }
  }
}
