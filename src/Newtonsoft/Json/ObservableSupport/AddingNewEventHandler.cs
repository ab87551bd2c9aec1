/*
 * Event handler signature that receives the sender and AddingNewEventArgs.
 */
namespace Newtonsoft.Json.ObservableSupport
{
  public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
}
