// Stand-in for XNA 3.1's GamerServicesComponent, which kept the Xbox LIVE services running. There
// is nothing to run on this machine.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
