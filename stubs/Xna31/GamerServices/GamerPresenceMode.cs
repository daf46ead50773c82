// Stand-in for XNA 3.1's GamerPresenceMode, with the modes the game sets.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        AtMenu,
        Paused,
        SinglePlayer
    }
}
