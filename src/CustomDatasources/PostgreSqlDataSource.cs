/*
 * Adds PostgreSQL to the connection dialog as a data source with one provider. The provider ties
 * NpgsqlConnection to the UCPostgreConnectionString control and to PostgreSqlConnectionProps. That
 * properties class keeps every key in an NpgsqlConnectionStringBuilder and forwards all
 * ICustomTypeDescriptor calls to it, so a property grid shows the builder's connection keys. Parse
 * loads a string into the builder, the indexer edits single keys, and ToString reads the result
 * back.
 */
using System;
using System.ComponentModel;

using Microsoft.Data.ConnectionUI;

using Npgsql;

using ZENMETRA.Common.Utils.Extensions;
using ZENMETRA.Platform.Desktop.UserControls;

namespace ZENMETRA.Platform.Desktop.CustomDatasources {

  public class PostgreSqlDataSource : DataSource {
    public PostgreSqlDataSource(string name, string displayName)
      : base(name, displayName) {
      // This is the source's only provider; ConnectionStringEditorHelper picks it as the first
      // entry of Providers when it selects this source.
      Providers.Add(new DataProvider("PostgreSql", "PostgreSql", "PostgreSql", "PostgreSql Data Source", typeof(NpgsqlConnection), typeof(UCPostgreConnectionString), typeof(PostgreSqlConnectionProps)));
    }
  }


  public class PostgreSqlConnectionProps : IDataConnectionProperties, ICustomTypeDescriptor {
    /// <summary>
    /// Reset swaps in a new builder instance, so a descriptor taken earlier from CsbTypeDesc keeps
    /// pointing at the old one; read it again after a reset.
    /// </summary>
    internal NpgsqlConnectionStringBuilder _csb = new NpgsqlConnectionStringBuilder();
    public ICustomTypeDescriptor CsbTypeDesc {get {return _csb;} }
    public PostgreSqlConnectionProps() => Reset();
    public void Add(string propertyName) {}
    public bool Contains(string propertyName) => false;
    public bool IsComplete => true;
    public bool IsExtensible => true;
    /// <summary>
    /// An unassigned input leaves the current keys as they are; any other string replaces all keys,
    /// and parse errors come from the builder.
    /// </summary>
    public void Parse(string s) {
      if (s.NotAssigned())
        return;
      _csb.ConnectionString = s;
    }
    public event EventHandler PropertyChanged;
    public void Remove(string propertyName) => _csb.Remove(propertyName);
    /// <summary>
    /// Removing a key puts it back to the builder's default, so resetting one key is the same as
    /// removing it.
    /// </summary>
    public void Reset(string propertyName) => _csb.Remove(propertyName);
    public void Reset() => _csb = new NpgsqlConnectionStringBuilder(); 
    
    /// <summary>
    /// The connection is opened and then disposed at once; a failure surfaces as the exception
    /// thrown by Open.
    /// </summary>
    public void Test() {
      using (var conn = new NpgsqlConnection(GetConnectionString()))
        conn.Open();
    }

    public string ToDisplayString() => String.Empty;

    public string ToFullString() => String.Empty;

    public object this[string propertyName] {
      get { return _csb[propertyName]; }
      set { _csb[propertyName] = value; }
    }

    public override string ToString() {
      return GetConnectionString();
    }
    private string GetConnectionString() => _csb.ConnectionString;

    /// <summary>
    /// Forwarding these calls lets a property grid that inspects this object list and edit the
    /// builder's keys directly.
    /// </summary>
    public PropertyDescriptorCollection GetProperties(Attribute[] attributes) => CsbTypeDesc.GetProperties(attributes);
    public PropertyDescriptorCollection GetProperties() => CsbTypeDesc.GetProperties();
    public string GetClassName() => CsbTypeDesc.GetClassName();
    public AttributeCollection GetAttributes() => CsbTypeDesc.GetAttributes();
    public string GetComponentName() => CsbTypeDesc.GetComponentName();
    public TypeConverter GetConverter() => CsbTypeDesc.GetConverter();
    public EventDescriptor GetDefaultEvent() => CsbTypeDesc.GetDefaultEvent();
    public PropertyDescriptor GetDefaultProperty() => CsbTypeDesc.GetDefaultProperty();
    public object GetEditor(Type editorBaseType) => CsbTypeDesc.GetEditor(editorBaseType);
    public EventDescriptorCollection GetEvents(Attribute[] attributes) => CsbTypeDesc.GetEvents(attributes);
    public EventDescriptorCollection GetEvents() => CsbTypeDesc.GetEvents();
    public object GetPropertyOwner(PropertyDescriptor pd) => CsbTypeDesc.GetPropertyOwner(pd); 
  }
}
