/*
 * Runs PostgreSQL connection properties and the dialog helper against a live server. Its host,
 * port and user come from environment variables, each falling back to a local default. The first
 * test needs that server running; the others do not.
 */
using System;

using Npgsql;

using Xunit;

using ZENMETRA.Platform.Desktop.CustomDatasources;
using ZENMETRA.Platform.Desktop.Editors;

namespace ZENMETRA.Platform.Desktop.Tests {
  /// <summary>
  /// Against the PostgreSQL server that .ci/run starts (PGHOST, PGPORT, PGUSER).
  /// </summary>
  public class PostgreSqlTests {
    private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

    private static readonly string ServerString =
      $"Host={Env("PGHOST", "127.0.0.1")};Port={Env("PGPORT", "5432")};Username={Env("PGUSER", "postgres")};Database=postgres";

    [Fact]
    public void Dialog_SelectsPostgreSqlAndItsStringOpensTheServer() {
      var dialog = ConnectionStringEditorHelper.GetDialogForm(ServerString);
      Assert.IsType<PostgreSqlDataSource>(dialog.SelectedDataSource);
      Assert.Equal(ServerString, dialog.ConnectionString);

      var properties = new PostgreSqlConnectionProps();
      properties.Parse(dialog.ConnectionString);
      properties.Test();
    }

    [Fact]
    public void Test_ThrowsWhereNothingListens() {
      var properties = new PostgreSqlConnectionProps();
      // Port 1 with Timeout=5 makes the failed open end within a few seconds.
      properties.Parse("Host=127.0.0.1;Port=1;Username=postgres;Timeout=5");
      Assert.ThrowsAny<NpgsqlException>(properties.Test);
    }

    [Fact]
    public void Parse_EmptyKeepsSettingsAndResetRestoresTheDefault() {
      var properties = new PostgreSqlConnectionProps();
      properties.Parse("Host=dbhost;Port=6543");
      properties.Parse(string.Empty);
      Assert.Equal("dbhost", properties["Host"]);
      properties.Reset("Port");
      // The expected default comes from a fresh NpgsqlConnectionStringBuilder rather than a
      // written-out number.
      Assert.Equal(new NpgsqlConnectionStringBuilder().Port, properties["Port"]);
    }
  }
}
