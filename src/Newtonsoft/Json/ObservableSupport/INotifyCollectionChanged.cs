/*
 * Exposes one event raised with the details of a collection change.
 */
namespace Newtonsoft.Json.ObservableSupport
{
  public interface INotifyCollectionChanged
  {
    event NotifyCollectionChangedEventHandler CollectionChanged;
  }
}
