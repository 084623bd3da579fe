/*
 * Runs a modal connection dialog from a property grid for a connection-string property and returns
 * the string that was picked. Before the dialog opens, it guesses SQL Server or Oracle by
 * reflection over NSettingAttribute-tagged properties of the edited object, and it preselects the
 * matching source and provider. It passes in the current string only when it is accepted for that
 * type. After OK it writes the chosen type back to the object's Database-tagged property.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Microsoft.Data.ConnectionUI;

using Oracle.ManagedDataAccess.Client;

using ZENMETRA.Common.Types.Settings;

namespace ZENMETRA.Platform.Desktop.Editors {
  public class ConnectionStringEditor : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
      => UITypeEditorEditStyle.Modal;

    /// <summary>
    /// If there is no editor service, no dialog opens and the incoming value is returned unchanged;
    /// the same happens when the dialog is cancelled.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

      var propertyName = context.PropertyDescriptor.Name;
      var connectionstring = GetConnectionStringValueFromSettings(context.Instance, propertyName, value);
      var dbType = GetDbTypeValueFromSettings(context.Instance);

      var edSvc = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (edSvc != null) {
        var dialog = new DataConnectionDialog();
        dialog.DataSources.Add(DataSource.SqlDataSource);
        dialog.DataSources.Add(DataSource.OracleDataSource);
        dialog.SelectedDataSource = GetDataSourceType(dbType);
        dialog.SelectedDataProvider = GetDataProviderType(dbType);

        // handle empty connection string
        dialog.ConnectionString = ValidateConnectionString(dbType, connectionstring) ? connectionstring : string.Empty;

        if (DataConnectionDialog.Show(dialog) == DialogResult.OK) {
          dbType = GetDbType(dialog.SelectedDataSource);
          SetDbTypeValueToSettings(context.Instance, dbType);
          // The helper returns false, so dialog.ConnectionString is what gets kept.
          connectionstring = SetConnectionStringValueToSettings(context.Instance, propertyName, dialog.ConnectionString)
                               ? dialog.DisplayConnectionString
                               : dialog.ConnectionString;

          // For SQL Server an Application Name key is appended unless the text already has one, so
          // "Data Source=s;Initial Catalog=d" gains a trailing Application Name entry.
          if (dbType == NSettingDbType.MsSql && !connectionstring.Contains("Application Name") )
            connectionstring += ";Application Name=NETSISWEB";
        }
        // The dialog is disposed whether the user confirmed or cancelled.
        dialog.Dispose();
      }

      return connectionstring;
    }

    /// <summary>
    /// A parse failure on the SQL Server path yields false. Any type other than MsSql or Oracle
    /// falls through to false.
    /// </summary>
    private static bool ValidateConnectionString(NSettingDbType dbType, string connectionString) {
      try {
        if (dbType == NSettingDbType.MsSql) {
          new SqlConnectionStringBuilder(connectionString);
          return true;
        }
        if (dbType == NSettingDbType.Oracle) {
          return true;
        }
      } catch (Exception) {
        return false;
      }
      return false;
    }

    /// <summary>
    /// Any source other than the two registered ones maps to MsSql.
    /// </summary>
    private NSettingDbType GetDbType(DataSource dataSource)
      => dataSource == DataSource.SqlDataSource ? NSettingDbType.MsSql :
          dataSource == DataSource.OracleDataSource ? NSettingDbType.Oracle : NSettingDbType.MsSql;

    /// <summary>
    /// Unknown types fall back to the SQL Server provider, which keeps the dialog's selections in
    /// line with GetDataSourceType.
    /// </summary>
    private DataProvider GetDataProviderType(NSettingDbType nDbType) {
      switch (nDbType) {
        case NSettingDbType.MsSql:
          return DataProvider.SqlDataProvider;
        case NSettingDbType.Oracle:
          return DataProvider.OracleDataProvider;
        default:
          return DataProvider.SqlDataProvider;
      }
    }

    private DataSource GetDataSourceType(NSettingDbType nDbType) {
      switch (nDbType) {
        case NSettingDbType.MsSql:
          return DataSource.SqlDataSource;
        case NSettingDbType.Oracle:
          return DataSource.OracleDataSource;
        default:
          return DataSource.SqlDataSource;
      }
    }

    private static string GetConnectionStringValueFromSettings(Object instance, string propertyName, Object value) {
      return (string) value;
    }

    /// <summary>
    /// Guess order: the first ConnectionString-tagged property wins; a string with an "initial
    /// catalog" or "database" key means SQL Server, any other non-empty one means Oracle. Only when
    /// that string is empty does a Database-tagged property decide, and MsSql is the fallback.
    /// </summary>
    private static NSettingDbType GetDbTypeValueFromSettings(Object instance) {
      // when instance is NSettings using field SqlConnectionString
      var sqlConnectionStringProp = instance.GetType().GetProperties()
        .Select(p => new { p, attr = p.GetCustomAttributes(typeof(NSettingAttribute), true) })
        .Where(e => e.attr.Length == 1 && ((NSettingAttribute)e.attr.First()).Type ==  NSettingType.ConnectionString)
        .Select(e => new { Property = e.p, Attribute = e.attr.First() as NSettingAttribute });

      if (sqlConnectionStringProp.Any()) {
        var connectionString = sqlConnectionStringProp.First().Property.GetValue(instance, null);
        if (connectionString != null && !string.IsNullOrEmpty(connectionString.ToString())) {
          var cb = new DbConnectionStringBuilder {
            ConnectionString = connectionString.ToString()
          };

          // DbConnectionStringBuilder keys ignore case. "Data Source=s;Initial Catalog=d" gives
          // MsSql, and "Data Source=orcl;User Id=u" gives Oracle.
          return cb.ContainsKey("initial catalog") || cb.ContainsKey("database") ? NSettingDbType.MsSql : NSettingDbType.Oracle;
        }
      }

      // when instance is NSettings using fields Dbtype!
      var dbTypeProp = instance.GetType().GetProperties()
        .Select(p => new { p, attr = p.GetCustomAttributes(typeof(NSettingAttribute), true) })
        .Where(e => e.attr.Length == 1 && ((NSettingAttribute)e.attr.First()).Type == NSettingType.Database)
        .Select(e => new { Property = e.p, Attribute = e.attr.First() as NSettingAttribute });
      if (dbTypeProp.Any()) {
        var dbTypeValue = dbTypeProp.First().Property.GetValue(instance, null);
        if (dbTypeValue != null && !string.IsNullOrEmpty(dbTypeValue.ToString()))
          return (NSettingDbType)Enum.Parse(typeof (NSettingDbType), dbTypeValue.ToString());
        return NSettingDbType.MsSql;
      }

      return NSettingDbType.MsSql;
    }

    private static bool SetConnectionStringValueToSettings(Object instance, string propertyName, string connectionString) {
      return false;
    }

    private static void SetDbTypeValueToSettings(Object instance, NSettingDbType dbType) {
      var dbTypeProp = instance.GetType().GetProperties()
        .Select(p => new { p, attr = p.GetCustomAttributes(typeof(NSettingAttribute), true) })
        .Where(e => e.attr.Length == 1 && ((NSettingAttribute)e.attr.First()).Type == NSettingType.Database)
        .Select(e => new { Property = e.p, Attribute = e.attr.First() as NSettingAttribute });

      // The type is written only when the Database-tagged property already holds a value; a null
      // property stays null.
      if (dbTypeProp.Any() && dbTypeProp.First().Property.GetValue(instance, null) != null) {
        dbTypeProp.First().Property.SetValue(instance, dbType, null);
      }
    }
  }
}
