using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ZENMETRA.Platform.Desktop.Tests {
  /// <summary>
  /// Closes the next modal window with the given result once the modal loop shows it.
  /// </summary>
  public static class Modal {
    /// <summary>
    /// Returns the timer that watches for it; it stops once it has closed one.
    /// </summary>
    public static Timer CloseWith(DialogResult result) {
      var timer = new Timer { Interval = 50 };
      timer.Tick += (s, e) => {
        var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
        if (form == null) return;
        timer.Stop();
        form.DialogResult = result;
      };
      timer.Start();
      return timer;
    }
  }

  /// <summary>
  /// The property grid's side of an edit: the edited instance and property, and the editor service.
  /// </summary>
  public class EditContext : ITypeDescriptorContext, IWindowsFormsEditorService {
    public EditContext(object instance, string propertyName) {
      Instance = instance;
      PropertyDescriptor = TypeDescriptor.GetProperties(instance)[propertyName];
    }

    public object Instance { get; }
    public PropertyDescriptor PropertyDescriptor { get; }
    public IContainer Container => null;
    public bool OnComponentChanging() => true;
    public void OnComponentChanged() {}
    public object GetService(Type serviceType) => null;
    public void CloseDropDown() {}
    public void DropDownControl(Control control) {}
    public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();

    public IServiceProvider Services() {
      var services = new ServiceContainer();
      services.AddService(typeof(IWindowsFormsEditorService), this);
      return services;
    }
  }
}
