// Stand-in for Microsoft.Data.ConnectionUI: the data connection dialog, with only the members this
// project calls. It lists its data sources and the selected one's providers, shows the provider's
// connection control, and tests the connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Data.ConnectionUI {
  public class DataConnectionDialog : Form {
    private readonly ListBox _dataSourceList = new ListBox { Dock = DockStyle.Left, Width = 180, DisplayMember = "DisplayName" };
    private readonly ListBox _providerList = new ListBox { Dock = DockStyle.Top, Height = 50, DisplayMember = "DisplayName" };
    private readonly Panel _controlPanel = new Panel { Dock = DockStyle.Fill };
    private DataSource _dataSource;
    private DataProvider _dataProvider;
    private IDataConnectionProperties _properties;
    private IDataConnectionUIControl _control;
    private bool _showingSelection;

    public DataConnectionDialog() {
      Text = "Connection Properties";
      Width = 620;
      Height = 360;
      var test = new Button { Text = "Test Connection", AutoSize = true };
      var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
      var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      test.Click += (s, e) => TestConnection();
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
      buttons.Controls.AddRange(new Control[] { cancel, ok, test });
      AcceptButton = ok;
      CancelButton = cancel;
      Controls.AddRange(new Control[] { _controlPanel, _providerList, _dataSourceList, buttons });
      _dataSourceList.SelectedIndexChanged += (s, e) => {
        if (!_showingSelection) SelectedDataSource = (DataSource)_dataSourceList.SelectedItem;
      };
      _providerList.SelectedIndexChanged += (s, e) => {
        if (!_showingSelection) SelectedDataProvider = (DataProvider)_providerList.SelectedItem;
      };
    }

    /// <summary>
    /// The library's Show checks its argument and refuses a dialog with no data sources; this stub
    /// only calls ShowDialog.
    /// </summary>
    public static DialogResult Show(DataConnectionDialog dialog) => dialog.ShowDialog();

    public ICollection<DataSource> DataSources { get; } = new List<DataSource>();

    /// <summary>
    /// Selecting a data source selects its default provider.
    /// </summary>
    public DataSource SelectedDataSource {
      get => _dataSource;
      set {
        if (value == _dataSource) return;
        _dataSource = value;
        SelectedDataProvider = value?.DefaultProvider;
      }
    }

    /// <summary>
    /// Selecting a provider starts new connection properties and shows its control for them.
    /// </summary>
    public DataProvider SelectedDataProvider {
      get => _dataProvider;
      set {
        if (value == _dataProvider) return;
        _dataProvider = value;
        ShowSelection();
        foreach (Control old in _controlPanel.Controls.Cast<Control>().ToList())
          old.Dispose();
        _properties = value?.CreateConnectionProperties();
        _control = value?.CreateConnectionUIControl(_dataSource);
        if (_control == null) return;
        _control.Initialize(_properties);
        _control.LoadProperties();
        ((Control)_control).Dock = DockStyle.Fill;
        _controlPanel.Controls.Add((Control)_control);
      }
    }

    /// <summary>
    /// Reads the selected provider's properties; setting parses into them, and a parse error reaches
    /// the caller.
    /// </summary>
    public string ConnectionString {
      get => _properties?.ToString() ?? string.Empty;
      set {
        _properties.Parse(value);
        _control.LoadProperties();
      }
    }

    public string DisplayConnectionString => _properties?.ToDisplayString() ?? string.Empty;

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      ShowSelection();
    }

    private void ShowSelection() {
      _showingSelection = true;
      _dataSourceList.Items.Clear();
      _dataSourceList.Items.AddRange(DataSources.ToArray());
      _dataSourceList.SelectedItem = _dataSource;
      _providerList.Items.Clear();
      _providerList.Items.AddRange(_dataSource?.Providers.ToArray() ?? new object[0]);
      _providerList.SelectedItem = _dataProvider;
      _showingSelection = false;
    }

    private void TestConnection() {
      try {
        _properties.Test();
        MessageBox.Show(this, "Test connection succeeded.", Text);
      } catch (Exception e) {
        MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
  }
}
