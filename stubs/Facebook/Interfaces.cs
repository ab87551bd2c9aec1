// Stand-in for the Facebook SDK's interfaces that the SDK declarations in src/Facebook extend or name: the SDK's own
// face (IFacebook), its callback receiver (IFacebookCallbackHandler) and the app invite result.
namespace Facebook.Unity
{
    internal interface IFacebook
    {
    }

    internal interface IFacebookCallbackHandler
    {
    }

    public interface IAppInviteResult : IResult
    {
    }
}
