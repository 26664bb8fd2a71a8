// Stand-in for XNA's GamerPrivilegeException: the Guide stand-in throws it, as no gamer can sign in here.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException() : base("No signed-in gamer has the privilege for this.")
        {
        }
    }
}
