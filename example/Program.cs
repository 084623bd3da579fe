/*
 * Shows an ExampleSettings object in a PropertyGrid on a form, with a button below that opens the
 * connection dialog seeded from the current connection string. The attributes on ExampleSettings
 * decide how the grid displays and edits each property. On OK, the button handler writes the
 * dialog's string into the same settings object and then refreshes the grid so it shows the new
 * value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;

using Microsoft.Data.ConnectionUI;

using ZENMETRA.Common.Types.Settings;
using ZENMETRA.Platform.Desktop.Editors;

namespace ZENMETRA.Platform.Desktop.Example {
  [TypeConverter(typeof(EnumDescConverter))]
  public enum LogRetention {
    [Description("Bir gün")] Day,
    [Description("Bir hafta")] Week,
    Forever
  }

  public class ExampleSettings {
    [NSetting(NSettingType.ConnectionString)]
    [Editor(typeof(ConnectionStringEditor), typeof(UITypeEditor))]
    public string ConnectionString { get; set; } = "Data Source=localhost;Initial Catalog=Example;User ID=sa;Password=secret";

    [NSetting(NSettingType.Database)]
    public NSettingDbType DbType { get; set; } = NSettingDbType.MsSql;

    [TypeConverter(typeof(TraceSettingsConverter))]
    public NTraceSettings TraceSettings { get; set; } = new NTraceSettings { TraceLevel = TraceLevel.Info, EnableFileLog = true };

    [TypeConverter(typeof(StringArrayConverter))]
    public string[] Modules { get; set; } = { "Finance", "Stock", "Sales" };

    public LogRetention LogRetention { get; set; } = LogRetention.Week;
  }

  public static class Program {
    [STAThread]
    public static void Main() {
      var settings = new ExampleSettings();
      var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = settings };
      var button = new Button { Dock = DockStyle.Bottom, Text = "Connection..." };
      button.Click += (s, e) => {
        var dialog = ConnectionStringEditorHelper.GetDialogForm(settings.ConnectionString);
        if (DataConnectionDialog.Show(dialog) == DialogResult.OK) {
          settings.ConnectionString = dialog.ConnectionString;
          grid.Refresh();
        }
      };
      // The grid is added before the button, so the bottom-docked button is laid out first and the
      // filling grid takes the space that remains.
      var form = new Form { Text = "Settings", Width = 520, Height = 420 };
      form.Controls.Add(grid);
      form.Controls.Add(button);
      Application.Run(form);
    }
  }
}
