/*
 * Exposes an event that gives notice before a property changes.
 */
namespace Newtonsoft.Json.ObservableSupport
{
  public interface INotifyPropertyChanging
  {
    event PropertyChangingEventHandler PropertyChanging;
  }
}
