using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;

using Microsoft.Data.ConnectionUI;

using Oracle.ManagedDataAccess.Client;

using ZENMETRA.Common.Utils.Extensions;

namespace ZENMETRA.Platform.Desktop.CustomDatasources {
  /// <summary>
  /// Lazily builds one shared managed Oracle provider so that repeated dialogs add the same
  /// instance.
  /// </summary>
  public class OracleDataSource {
    private static DataProvider _oracleDataProvider = null;
    private static readonly object _lock = new object();
    public static DataProvider GetManagedDataProvider() {
      // If the data provider is already initialized, reuse it
      if (_oracleDataProvider.Assigned()) return _oracleDataProvider;

      lock (_lock) {
        // check this again inside of lock
        if (_oracleDataProvider.Assigned()) return _oracleDataProvider;
        _oracleDataProvider = new DataProvider(
          // (internal) name
          "Oracle.ManagedDataAccess.Client",
          // (internal) description
          ".Net Framework Managed Data Provider For Oracle",
          // display name
          "Oracle Managed Provider",
          // display description
          ".Net Framework Managed Data Provider For Oracle",
          // provider type
          typeof(OracleConnection),
          // supported data source (we want to list this for the Oracle Database Server Entity)
          new Dictionary<string, string> { { DataSource.OracleDataSource.Name, ".Net Framework Managed Data Provider For Oracle"} },
          // UI control types
          new Dictionary<string, Type> { { string.Empty, typeof(OracleConnectionUIControl) } },
          // Properties class to support serialization in the designer
          typeof(OracleManagedConnectionProperties));
      }
      return _oracleDataProvider;
    }
  }

  /// <summary>
  /// Oracle connection properties backed by the managed provider's builder instead of the default
  /// Oracle client builder.
  /// </summary>
  public class OracleManagedConnectionProperties : OracleConnectionProperties {

    public OracleManagedConnectionProperties() : base() {
      OracleConnectionStringBuilder newBuilder = new OracleConnectionStringBuilder();
      // The base class keeps its builder in a private field, so it is swapped by reflection;
      // renaming that field in the library breaks this constructor.
      typeof(AdoDotNetConnectionProperties).GetField("_connectionStringBuilder",
          BindingFlags.Instance | BindingFlags.NonPublic)
          .SetValue(this, newBuilder);
      newBuilder.BrowsableConnectionString = false;
    }
    /// <summary>
    /// Opens and inspects a real connection; an empty string throws before any connection is
    /// created, and the connection is disposed even when Open fails.
    /// </summary>
    public override void Test() {
      var connectionString = ConnectionStringBuilder.ConnectionString;
      if (connectionString == null || connectionString.Length == 0)
        throw new InvalidOperationException("Oracle ConnectionString Error");
      DbConnection conn = new OracleConnection();
      try {
        conn.ConnectionString = connectionString;
        conn.Open();
        Inspect(conn);
      }
      finally {
        conn.Dispose();
      }
    }
  }
}
