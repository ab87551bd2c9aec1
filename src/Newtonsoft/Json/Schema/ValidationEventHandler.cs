/*
 * Handler signature that receives the sender and the schema validation event arguments.
 */
namespace Newtonsoft.Json.Schema
{
  public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
