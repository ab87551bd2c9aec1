/*
 * Parameterless factory delegate that returns a T.
 */
namespace Newtonsoft.Json.Utilities
{
  internal delegate T Creator<T>();
}
