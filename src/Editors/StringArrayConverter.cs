/*
 * Shows a string array in a property grid as one comma-joined string; for example {"a","b"}
 * becomes "a,b".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ZENMETRA.Platform.Desktop.Editors {
  public class StringArrayConverter : TypeConverter {

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {

      var array = value as string[];
      // Anything that is not a string array shows as empty text, whatever the target type.
      if (array == null) return string.Empty;
      if (destinationType == typeof(string))
        return string.Join(",", array);

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
