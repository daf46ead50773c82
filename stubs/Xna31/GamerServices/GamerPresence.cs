// Stand-in for XNA 3.1's GamerPresence: what an Xbox LIVE profile shows its friends.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }
}
