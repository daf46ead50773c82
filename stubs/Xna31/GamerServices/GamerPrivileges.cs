// Stand-in for XNA 3.1's GamerPrivileges: what an Xbox LIVE profile may do.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; private set; }
    }
}
