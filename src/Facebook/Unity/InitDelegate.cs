/*
 * Parameterless void callback used for initialization notifications.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
