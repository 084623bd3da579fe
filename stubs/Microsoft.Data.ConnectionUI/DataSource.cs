// Stand-in for Microsoft.Data.ConnectionUI: data sources and their providers, with only the members
// this project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Linq;

namespace Microsoft.Data.ConnectionUI {
  public class DataSource {
    public static readonly DataSource SqlDataSource =
      new DataSource("MicrosoftSqlServer", "Microsoft SQL Server") { Providers = { DataProvider.SqlDataProvider } };
    public static readonly DataSource OracleDataSource =
      new DataSource("Oracle", "Oracle Database") { Providers = { DataProvider.OracleDataProvider } };

    private DataProvider _defaultProvider;

    public DataSource(string name, string displayName) {
      Name = name;
      DisplayName = displayName;
    }

    public string Name { get; }
    public string DisplayName { get; }
    public DataProviderCollection Providers { get; } = new DataProviderCollection();

    /// <summary>
    /// The first provider unless one is set.
    /// </summary>
    public DataProvider DefaultProvider {
      get => _defaultProvider ?? Providers.FirstOrDefault();
      set => _defaultProvider = value;
    }
  }

  public class DataProviderCollection : Collection<DataProvider> {}

  public class DataProvider {
    public static readonly DataProvider SqlDataProvider = new DataProvider("System.Data.SqlClient",
      "SQL Server", ".NET Framework Data Provider for SQL Server", "SQL Server",
      typeof(SqlConnection), typeof(SqlConnectionUIControl), typeof(SqlConnectionProperties));
    public static readonly DataProvider OracleDataProvider = new DataProvider("System.Data.OracleClient",
      "Oracle", ".NET Framework Data Provider for Oracle", "Oracle",
      typeof(OracleConnection), typeof(OracleConnectionUIControl), typeof(OracleConnectionProperties));

    private readonly IDictionary<string, Type> _connectionUIControlTypes;
    private readonly Type _connectionPropertiesType;

    public DataProvider(string name, string description, string displayName, string displayDescription,
        Type targetConnectionType, Type connectionUIControlType, Type connectionPropertiesType)
      : this(name, description, displayName, displayDescription, targetConnectionType, null,
             new Dictionary<string, Type> { { string.Empty, connectionUIControlType } }, connectionPropertiesType) {}

    /// <summary>
    /// connectionUIControlTypes maps a data source name to its control type; string.Empty stands for
    /// any data source.
    /// </summary>
    public DataProvider(string name, string description, string displayName, string displayDescription,
        Type targetConnectionType, IDictionary<string, string> dataSourceDescriptions,
        IDictionary<string, Type> connectionUIControlTypes, Type connectionPropertiesType) {
      // Only the name, display name, control types and properties type are kept; the library also
      // keeps the descriptions and the target connection type.
      Name = name;
      DisplayName = displayName;
      _connectionUIControlTypes = connectionUIControlTypes;
      _connectionPropertiesType = connectionPropertiesType;
    }

    public string Name { get; }
    public string DisplayName { get; }

    internal IDataConnectionProperties CreateConnectionProperties()
      => (IDataConnectionProperties)Activator.CreateInstance(_connectionPropertiesType);

    internal IDataConnectionUIControl CreateConnectionUIControl(DataSource dataSource) {
      if (dataSource == null || !_connectionUIControlTypes.TryGetValue(dataSource.Name, out var controlType))
        controlType = _connectionUIControlTypes[string.Empty];
      return (IDataConnectionUIControl)Activator.CreateInstance(controlType);
    }
  }
}
