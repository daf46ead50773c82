// Stand-in for XNA 3.1's SignedInGamerCollection: the profiles signed in on the pads, always none here.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection
    {
        public int Count
        {
            get { return 0; }
        }

        public SignedInGamer this[int index]
        {
            get { return null; }
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
