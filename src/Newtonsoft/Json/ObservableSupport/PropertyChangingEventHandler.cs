/*
 * Handler signature taking the sender and the property-changing arguments.
 */
namespace Newtonsoft.Json.ObservableSupport
{
  public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
