using Newtonsoft.Json;

namespace ZENMETRA.Common.Utils.Serialization {
  public static class NSerializer {
    public static class JSONSimple {
      /// <summary>
      /// JSON "null" gives null.
      /// </summary>
      public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
  }
}
