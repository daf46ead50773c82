// Stand-in for XNA 3.1's SignedInEventArgs, passed with the SignedIn event.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInEventArgs : EventArgs
    {
    }
}
