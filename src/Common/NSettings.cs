using System;
using System.Diagnostics;

namespace ZENMETRA.Common.Types.Settings {
  public enum NSettingType { ConnectionString, Database }

  public enum NSettingDbType { MsSql, Oracle }

  /// <summary>
  /// Tags a settings property with the role it plays, so editors can find it by reflection.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class NSettingAttribute : Attribute {
    public NSettingAttribute(NSettingType type) => Type = type;
    public NSettingType Type { get; }
  }

  public class NTraceSettings {
    public TraceLevel TraceLevel { get; set; }
    public bool EnableFileLog { get; set; }
    public bool EnableConsoleLog { get; set; }
  }
}
