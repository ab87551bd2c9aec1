/*
 * Maps a System.Type to the JsonContract used to serialize it.
 */
namespace Newtonsoft.Json.Serialization
{
  public interface IContractResolver
  {
    JsonContract ResolveContract(System.Type type);
  }
}
