/*
 * Factory delegate that builds an object from a params argument array.
 */
namespace Newtonsoft.Json.Serialization
{
  public delegate object ObjectConstructor<T>(params object[] args);
}
