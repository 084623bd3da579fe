/*
 * Converts enum values to and from the text of their DescriptionAttribute so that a property grid
 * shows readable labels. Members without a description fall back to their names. Reading text
 * accepts either a description or a member name, and text that matches nothing is returned as the
 * plain string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace ZENMETRA.Platform.Desktop.Editors {
  public class EnumDescConverter : EnumConverter {

    public EnumDescConverter(Type type) : base(type) {}

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      => sourceType == typeof(string) || TypeDescriptor.GetConverter(typeof(Enum)).CanConvertFrom(context, sourceType);

    /// <summary>
    /// A string is looked up as a description or name, while an Enum value given here comes back as
    /// its description string, not as an enum.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      if (value is string)
        return GetEnumValue(EnumType, (string)value);
      if (value is Enum)
        return GetEnumDescription((Enum)value);

      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      if (value is Enum && destinationType == typeof(string))
        return GetEnumDescription((Enum)value);

      // A string is taken to be a member name and is mapped to its description.
      if (value is string && destinationType == typeof(string))
        return GetEnumDescription(EnumType, (string)value);

      return base.ConvertTo(context, culture, value, destinationType);
    }

    public static string GetEnumDescription(Enum value) {
      // get description attribute
      var attributes = (DescriptionAttribute[])value.GetType()
                            .GetField(value.ToString())
                            .GetCustomAttributes(typeof(DescriptionAttribute), false);

      // Only the first DescriptionAttribute is used, and a member without one shows as its plain
      // name.
      return attributes.Length > 0 ? attributes[0].Description : value.ToString();
    }

    public static string GetEnumDescription(Type enumType, string name) {
      // get description attribute
      var attributes = (DescriptionAttribute[])enumType
                              .GetField(name)
                              .GetCustomAttributes(typeof(DescriptionAttribute), false);

      return attributes.Length > 0 ? attributes[0].Description : name;
    }

    /// <summary>
    /// This scans the public fields of the type. A member named Verbose with the description
    /// "Detailed" matches either "Detailed" or "Verbose", and if nothing matches, the input string
    /// itself is returned.
    /// </summary>
    public static object GetEnumValue(Type enumType, string description)
      => (from i in enumType.GetFields()
          let attributes = (DescriptionAttribute[]) i.GetCustomAttributes(typeof(DescriptionAttribute), false)
          where (attributes.Length > 0 && attributes[0].Description == description) || i.Name == description
          select i.GetValue(i.Name)).FirstOrDefault() ?? description;
  }
}
