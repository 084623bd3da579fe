// Stand-in for Oracle.ManagedDataAccess.Client: only the members this project calls. Open() reaches
// the listener named by the Data Source over TCP; it speaks no Oracle protocol.
using System;
using System.Data;
using System.Data.Common;
using System.Net.Sockets;

namespace Oracle.ManagedDataAccess.Client {
  public class OracleConnectionStringBuilder : DbConnectionStringBuilder {
  }

  public class OracleConnection : DbConnection {
    private TcpClient _client;

    public override string ConnectionString { get; set; }

    public override ConnectionState State => _client == null ? ConnectionState.Closed : ConnectionState.Open;

    /// <summary>
    /// The Data Source has the form host[:port][/service]; the port is 1521 when none is given.
    /// </summary>
    public override void Open() {
      var builder = new OracleConnectionStringBuilder { ConnectionString = ConnectionString };
      builder.TryGetValue("Data Source", out var dataSource);
      var address = (dataSource as string ?? string.Empty).Split('/')[0].Split(':');
      var host = address[0];
      var port = address.Length > 1 ? int.Parse(address[1]) : 1521;
      var client = new TcpClient();
      try {
        client.Connect(host, port);
      } catch (Exception e) {
        client.Dispose();
        throw new InvalidOperationException($"No Oracle listener answers at {host}:{port}: {e.Message}", e);
      }
      _client = client;
    }

    public override void Close() {
      _client?.Dispose();
      _client = null;
    }

    protected override void Dispose(bool disposing) {
      Close();
      base.Dispose(disposing);
    }

    public override string Database => throw new NotSupportedException();
    public override string DataSource => throw new NotSupportedException();
    public override string ServerVersion => throw new NotSupportedException();
    public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
    protected override DbCommand CreateDbCommand() => throw new NotSupportedException();
  }
}
