/*
 * Extension checks: an object against null, a string against null or empty.
 */
namespace ZENMETRA.Common.Utils.Extensions {
  public static class NExtensions {
    public static bool Assigned(this object value) => value != null;

    public static bool NotAssigned(this string value) => string.IsNullOrEmpty(value);
  }
}
