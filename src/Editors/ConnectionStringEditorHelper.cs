using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Data.ConnectionUI;

using ZENMETRA.Common.Utils.Extensions;
using ZENMETRA.Platform.Desktop.CustomDatasources;

namespace ZENMETRA.Platform.Desktop.Editors {
  public class ConnectionStringEditorHelper {

    /// <summary>
    /// Builds the connection dialog with SQL Server, managed Oracle and optionally PostgreSQL,
    /// preselecting one from the text of connString.
    /// </summary>
    public static DataConnectionDialog GetDialogForm(string connString, bool showPostgret = true) {
      var pgDataSource = new PostgreSqlDataSource("PostgreSql", "PostgreSql");

      var dialog = new DataConnectionDialog();
      dialog.DataSources.Add(DataSource.SqlDataSource);
      var dsOracle = DataSource.OracleDataSource;
      var prvOrcManaged = CustomDatasources.OracleDataSource.GetManagedDataProvider();
      if (!dsOracle.Providers.Contains(prvOrcManaged))
        dsOracle.Providers.Add(prvOrcManaged);
      dsOracle.DefaultProvider = prvOrcManaged;
      dialog.DataSources.Add(dsOracle);
      if (showPostgret)
        dialog.DataSources.Add(pgDataSource);

      var connectionString = connString.NotAssigned()? string.Empty : connString;
      // A "port" inside a value, such as an Oracle address descriptor, is not a Port key.
      var hasPort = Regex.IsMatch(connectionString, @"(^|;)\s*port\s*=", RegexOptions.IgnoreCase);
      // Order matters: an empty string, "initial catalog" or a Database key without a Port key picks
      // SQL Server before the Port test, so a SQL Server string never lands on PostgreSQL.
      if (connectionString.NotAssigned() 
          || connectionString.ToLowerInvariant().IndexOf("initial catalog") > -1
          || (!hasPort && Regex.IsMatch(connectionString, @"(^|;)\s*database\s*=", RegexOptions.IgnoreCase))) {
        dialog.SelectedDataSource = DataSource.SqlDataSource;
        dialog.SelectedDataProvider = DataProvider.SqlDataProvider;
      }
      else if (hasPort) {
        dialog.SelectedDataSource = pgDataSource;
        dialog.SelectedDataProvider = pgDataSource.Providers.AsEnumerable().FirstOrDefault();
      }
      else {
        dialog.SelectedDataSource = DataSource.OracleDataSource;
        dialog.SelectedDataProvider = prvOrcManaged;
      }

      // A string the selected provider cannot parse is replaced by an empty one and the error is
      // shown, so the caller still gets a usable dialog.
      try {
        dialog.ConnectionString = connectionString;
      } catch (Exception e) {
        dialog.ConnectionString = string.Empty;
        MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      return dialog;
    }
  }
}
