/*
 * Exposes four Module1 text pointers as managed strings in two static classes of two properties
 * each; a getter returns null when its pointer is null, and otherwise builds a new string from
 * that pointer on every read, with no caching.
 */
namespace Lornevia.CommonTextsManaged.SomeTextArea
{
  public static class SomeTextGroup
  {
    public static unsafe string MyFirstText
    {
      get
      {
        return Module1.ixx != null ? new string(Module1.ixx) : (string)null;
      }
    }
    public static unsafe string MySecondText
    {
      get
      {
        return Module1.ixy != null ? new string(Module1.ixy) : (string)null;
      }
    }
  }
  public static class AnotherTextGroup
  {
    public static unsafe string Text1
    {
      get
      {
        return Module1.ixv != null ? new string(Module1.ixv) : (string)null;
      }
    }
    public static unsafe string Text2
    {
      get
      {
        return Module1.ixw != null ? new string(Module1.ixw) : (string)null;
      }
    }
  }
}
