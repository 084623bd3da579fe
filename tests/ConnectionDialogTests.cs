/*
 * Drives ConnectionStringEditor and ConnectionStringEditorHelper through the connection dialog
 * without a user. Modal.CloseWith starts a timer that closes the next visible modal window with a
 * chosen result, so each edit runs the real modal loop. The tests check which data source and
 * provider the dialog preselects for SQL Server, Oracle and PostgreSQL strings, and what string
 * and database type the editor returns on OK and on cancel. They also cover how unparsable and
 * descriptor-style strings are handled. The last test runs the managed Oracle properties against a
 * local TCP listener.
 */
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

using Microsoft.Data.ConnectionUI;

using Oracle.ManagedDataAccess.Client;

using Xunit;

using ZENMETRA.Common.Types.Settings;
using ZENMETRA.Platform.Desktop.CustomDatasources;
using ZENMETRA.Platform.Desktop.Editors;

namespace ZENMETRA.Platform.Desktop.Tests {
  public class ConnectionSettings {
    [NSetting(NSettingType.ConnectionString)]
    public string ConnectionString { get; set; }

    [NSetting(NSettingType.Database)]
    public NSettingDbType DbType { get; set; }
  }

  public class ConnectionDialogTests {
    private const string SqlString = "Data Source=sqlhost;Initial Catalog=db;User ID=sa;Password=secret";
    private const string OracleString = "Data Source=orahost/XE;User ID=scott;Password=tiger";

    /// <summary>
    /// CloseWith has to start before EditValue, because EditValue blocks in the modal dialog until
    /// the timer closes it. EditContext stands in for the property grid and also supplies the
    /// editor service.
    /// </summary>
    private static object Edit(ConnectionSettings settings, DialogResult result) {
      var context = new EditContext(settings, nameof(settings.ConnectionString));
      Modal.CloseWith(result);
      return new ConnectionStringEditor().EditValue(context, context.Services(), settings.ConnectionString);
    }

    [Fact]
    public void Editor_OnOkReturnsTheStringAndSetsTheDatabaseType() {
      var sql = new ConnectionSettings { ConnectionString = SqlString, DbType = NSettingDbType.Oracle };
      // On OK the SQL Server string is expected back with an Application Name keyword appended,
      // and DbType is expected to switch from Oracle to MsSql on the settings instance.
      Assert.Equal(SqlString + ";Application Name=NETSISWEB", Edit(sql, DialogResult.OK));
      Assert.Equal(NSettingDbType.MsSql, sql.DbType);

      var oracle = new ConnectionSettings { ConnectionString = OracleString, DbType = NSettingDbType.MsSql };
      // ignoreCase lets keyword case differ in the string that comes back.
      Assert.Equal(OracleString, (string)Edit(oracle, DialogResult.OK), ignoreCase: true);
      Assert.Equal(NSettingDbType.Oracle, oracle.DbType);

      // A SQL string using Database instead of Initial Catalog is still expected to count as SQL
      // Server.
      var database = new ConnectionSettings { ConnectionString = "Data Source=sqlhost;Database=db", DbType = NSettingDbType.Oracle };
      Assert.EndsWith(";Application Name=NETSISWEB", (string)Edit(database, DialogResult.OK));
      Assert.Equal(NSettingDbType.MsSql, database.DbType);
    }

    [Fact]
    public void Editor_CancelOrNoEditorServiceLeavesTheValue() {
      var settings = new ConnectionSettings { ConnectionString = OracleString, DbType = NSettingDbType.MsSql };
      Assert.Equal(OracleString, Edit(settings, DialogResult.Cancel));
      Assert.Equal(NSettingDbType.MsSql, settings.DbType);

      var context = new EditContext(settings, nameof(settings.ConnectionString));
      // With no service provider the editor is expected to return the value unchanged and to open
      // no form.
      Assert.Equal(OracleString, new ConnectionStringEditor().EditValue(context, null, OracleString));
      Assert.Empty(Application.OpenForms);
    }

    [Fact]
    public void GetDialogForm_PreselectsTheDataSourceFromTheString() {
      // An empty string falls back to SQL Server, while Host and Port keywords alone select the
      // PostgreSQL data source.
      Assert.Same(DataSource.SqlDataSource, ConnectionStringEditorHelper.GetDialogForm("").SelectedDataSource);
      Assert.Same(DataSource.SqlDataSource, ConnectionStringEditorHelper.GetDialogForm(SqlString).SelectedDataSource);
      Assert.IsType<PostgreSqlDataSource>(ConnectionStringEditorHelper.GetDialogForm("Host=h;Port=5432").SelectedDataSource);

      // The false argument is expected to leave PostgreSQL out of DataSources, which the check
      // below confirms.
      var oracle = ConnectionStringEditorHelper.GetDialogForm(OracleString, false);
      Assert.Same(DataSource.OracleDataSource, oracle.SelectedDataSource);
      Assert.Same(OracleDataSource.GetManagedDataProvider(), oracle.SelectedDataProvider);
      Assert.Equal(OracleString, oracle.ConnectionString, ignoreCase: true);
      Assert.DoesNotContain(oracle.DataSources, d => d is PostgreSqlDataSource);
      // OracleDataSource is a shared static, so repeated GetDialogForm calls must not add the
      // managed provider to it more than once.
      Assert.Single(DataSource.OracleDataSource.Providers, p => p == OracleDataSource.GetManagedDataProvider());

      Assert.Same(DataSource.SqlDataSource, ConnectionStringEditorHelper.GetDialogForm("Data Source=sqlhost;Database=db").SelectedDataSource);
      const string descriptor = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=orahost)(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=XE)));User Id=scott";
      // A descriptor-style Data Source is expected to raise a message box while the dialog is
      // built. A closer is therefore running during GetDialogForm and is stopped afterwards, and
      // the descriptor must survive in the dialog's string.
      var messageBox = Modal.CloseWith(DialogResult.OK);
      var described = ConnectionStringEditorHelper.GetDialogForm(descriptor);
      messageBox.Stop();
      Assert.Same(DataSource.OracleDataSource, described.SelectedDataSource);
      Assert.Contains("(HOST=orahost)(PORT=1521)", described.ConnectionString);
    }

    [Fact]
    public void GetDialogForm_UnparsableStringGivesAnEmptyOne() {
      var messageBox = Modal.CloseWith(DialogResult.OK);
      Assert.Equal(string.Empty, ConnectionStringEditorHelper.GetDialogForm("not a connection string").ConnectionString);
      // The timer disables itself only after closing a window, so Enabled being false proves that
      // a message box appeared.
      Assert.False(messageBox.Enabled);
    }

    [Fact]
    public void ManagedOracleProvider_IsSharedAndUsesTheManagedBuilder() {
      Assert.Same(OracleDataSource.GetManagedDataProvider(), OracleDataSource.GetManagedDataProvider());
      Assert.IsType<OracleConnectionStringBuilder>(new OracleManagedConnectionProperties().ConnectionStringBuilder);
    }

    [Fact]
    public void ManagedOracleTest_RefusesEmptyAndOpensTheListener() {
      var properties = new OracleManagedConnectionProperties();
      // Test on empty properties is expected to throw InvalidOperationException with exactly this
      // message.
      Assert.Equal("Oracle ConnectionString Error", Assert.Throws<System.InvalidOperationException>(properties.Test).Message);

      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = ((IPEndPoint)listener.LocalEndpoint).Port;
      properties.Parse($"Data Source=127.0.0.1:{port}/XE;User Id=scott");
      properties.Test();
      listener.Stop();
      Assert.ThrowsAny<System.Exception>(properties.Test);
    }
  }
}
