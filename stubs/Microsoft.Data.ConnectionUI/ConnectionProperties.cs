// Stand-in for Microsoft.Data.ConnectionUI: the connection properties and control contracts, and the
// ADO.NET properties of the SQL Server and Oracle providers, with only the members this project calls.
using System;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;

namespace Microsoft.Data.ConnectionUI {
  public interface IDataConnectionProperties {
    object this[string propertyName] { get; set; }
    bool IsExtensible { get; }
    bool IsComplete { get; }
    event EventHandler PropertyChanged;
    void Add(string propertyName);
    bool Contains(string propertyName);
    void Remove(string propertyName);
    void Reset();
    void Reset(string propertyName);
    void Parse(string s);
    void Test();
    string ToFullString();
    string ToDisplayString();
  }

  public interface IDataConnectionUIControl {
    void Initialize(IDataConnectionProperties connectionProperties);
    void LoadProperties();
  }

  /// <summary>
  /// Connection properties over an ADO.NET provider's connection string builder.
  /// </summary>
  public class AdoDotNetConnectionProperties : IDataConnectionProperties {
    private readonly DbProviderFactory _factory;
    private DbConnectionStringBuilder _connectionStringBuilder;

    public AdoDotNetConnectionProperties(DbProviderFactory factory, DbConnectionStringBuilder connectionStringBuilder) {
      _factory = factory;
      _connectionStringBuilder = connectionStringBuilder;
    }

    public DbConnectionStringBuilder ConnectionStringBuilder => _connectionStringBuilder;

    public object this[string propertyName] {
      get => ConnectionStringBuilder.TryGetValue(propertyName, out var value) ? value : null;
      set => ConnectionStringBuilder[propertyName] = value;
    }

    public bool IsExtensible => !ConnectionStringBuilder.IsFixedSize;
    public bool IsComplete => ConnectionStringBuilder.Count > 0;
    public event EventHandler PropertyChanged;
    public void Add(string propertyName) => ConnectionStringBuilder.Add(propertyName, string.Empty);
    public bool Contains(string propertyName) => ConnectionStringBuilder.ContainsKey(propertyName);
    public void Remove(string propertyName) => ConnectionStringBuilder.Remove(propertyName);
    public void Reset() => ConnectionStringBuilder.Clear();
    public void Reset(string propertyName) => ConnectionStringBuilder.Remove(propertyName);

    /// <summary>
    /// A string the builder cannot parse throws ArgumentException.
    /// </summary>
    public void Parse(string s) => ConnectionStringBuilder.ConnectionString = s;

    public virtual void Test() {
      using (var connection = _factory.CreateConnection()) {
        connection.ConnectionString = ToFullString();
        connection.Open();
        Inspect(connection);
      }
    }

    protected virtual void Inspect(DbConnection connection) {}

    public string ToFullString() => ConnectionStringBuilder.ConnectionString;

    /// <summary>
    /// The full string without its password.
    /// </summary>
    public string ToDisplayString() {
      var builder = new DbConnectionStringBuilder { ConnectionString = ToFullString() };
      builder.Remove("Password");
      return builder.ConnectionString;
    }

    public override string ToString() => ToFullString();
  }

  public class SqlConnectionProperties : AdoDotNetConnectionProperties {
    public SqlConnectionProperties() : base(SqlClientFactory.Instance, new SqlConnectionStringBuilder()) {}
  }

  public class OracleConnectionProperties : AdoDotNetConnectionProperties {
    // Mono's OracleConnectionStringBuilder leaves the password out of its string, so a plain builder
    // keeps the keywords.
    public OracleConnectionProperties() : base(OracleClientFactory.Instance, new DbConnectionStringBuilder()) {}
  }
}
