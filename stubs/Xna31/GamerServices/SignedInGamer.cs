// Stand-in for XNA 3.1's SignedInGamer, an Xbox LIVE profile. None is ever created on this machine,
// so the SignedIn and SignedOut events never fire.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public string Gamertag { get; private set; }

        public GamerPrivileges Privileges { get; private set; }

        public GamerPresence Presence { get; private set; }

        private SignedInGamer()
        {
        }
    }
}
