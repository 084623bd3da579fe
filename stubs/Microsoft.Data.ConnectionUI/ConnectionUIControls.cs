// Stand-in for Microsoft.Data.ConnectionUI: the connection controls of the SQL Server and Oracle
// providers, a labelled text box for each keyword they edit.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Data.ConnectionUI {
  public class KeywordConnectionUIControl : UserControl, IDataConnectionUIControl {
    private readonly Dictionary<string, TextBox> _boxes = new Dictionary<string, TextBox>();
    private IDataConnectionProperties _properties;
    private bool _loading;

    protected KeywordConnectionUIControl(params string[] keywords) {
      var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
      foreach (var keyword in keywords) {
        var box = new TextBox { Width = 250, UseSystemPasswordChar = keyword == "Password" };
        box.TextChanged += (s, e) => {
          if (!_loading) _properties[keyword] = box.Text.Length > 0 ? box.Text : null;
        };
        table.Controls.Add(new Label { Text = keyword, AutoSize = true });
        table.Controls.Add(box);
        _boxes[keyword] = box;
      }
      Controls.Add(table);
    }

    public void Initialize(IDataConnectionProperties connectionProperties) => _properties = connectionProperties;

    public void LoadProperties() {
      _loading = true;
      foreach (var pair in _boxes)
        pair.Value.Text = _properties[pair.Key]?.ToString();
      _loading = false;
    }
  }

  public class OracleConnectionUIControl : KeywordConnectionUIControl {
    public OracleConnectionUIControl() : base("Data Source", "User Id", "Password") {}
  }

  /// <summary>
  /// The library's SQL Server control offers a server list, a choice of authentication and a
  /// database list; this stub gives only four plain text boxes.
  /// </summary>
  public class SqlConnectionUIControl : KeywordConnectionUIControl {
    public SqlConnectionUIControl() : base("Data Source", "Initial Catalog", "User ID", "Password") {}
  }
}
