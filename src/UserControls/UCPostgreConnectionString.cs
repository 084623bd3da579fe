/*
 * Initialize must hand over the properties before LoadProperties runs or any box is typed in,
 * because both use them. After that, edits flow from box to properties, and LoadProperties copies
 * the other way. An emptied box stores null rather than an empty string.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.Data.ConnectionUI;

namespace ZENMETRA.Platform.Desktop.UserControls {
  /// <summary>
  /// Connection control of the PostgreSQL data source: a labelled text box per keyword, written back
  /// through the properties' indexer as it is edited.
  /// </summary>
  public class UCPostgreConnectionString : UserControl, IDataConnectionUIControl {
    private readonly Dictionary<string, TextBox> _boxes = new Dictionary<string, TextBox>();
    private IDataConnectionProperties _properties;
    /// <summary>
    /// Set while LoadProperties fills the boxes, so that their TextChanged handlers do not write
    /// the loaded values straight back into the properties.
    /// </summary>
    private bool _loading;

    public UCPostgreConnectionString() {
      var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
      foreach (var keyword in new[] { "Host", "Port", "Database", "Username", "Password" }) {
        // Only the Password box masks its text.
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
}
