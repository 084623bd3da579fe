/*
 * Turns trace settings into a one-line summary for a property grid: the trace level, followed by a
 * label for each enabled file or console logging flag.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;

using ZENMETRA.Common.Types.Settings;
using ZENMETRA.Common.Utils.Serialization;

namespace ZENMETRA.Platform.Desktop.Editors {
  public class TraceSettingsConverter : TypeConverter {

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {

      if (value == null ) return string.Empty;
      // A value that is not already NTraceSettings is read as JSON through its ToString text; a
      // null result gives empty text.
      var nTraceSettings = value is NTraceSettings? value as NTraceSettings
                                                  : NSerializer.JSONSimple.Deserialize<NTraceSettings>(value.ToString());
      if (nTraceSettings == null) return string.Empty;
      return "İzleme Detayı:" + nTraceSettings.TraceLevel + ";" + (nTraceSettings.EnableFileLog? "Dosyadan İzleme;":"") + (nTraceSettings.EnableConsoleLog? "Konsoldan İzleme":"");
    }
  }
}
