// Stand-in for XNA 3.1's Gamer: the Xbox LIVE profiles. Nobody signs in on this machine.
namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }
}
