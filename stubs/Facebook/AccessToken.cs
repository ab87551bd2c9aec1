// Stand-in for the Facebook SDK's AccessToken: what a login hands back, the user and the permissions granted.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        internal readonly string userId;
        internal readonly List<string> permissions;

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            this.userId = userId;
            this.permissions = new List<string>(permissions);
        }
    }
}
