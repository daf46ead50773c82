// Stand-in for XNA 3.1's SignedOutEventArgs, passed with the SignedOut event.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedOutEventArgs : EventArgs
    {
    }
}
