// Stand-in for XNA's GamerServicesComponent: MonoGame has no gamer services, so it does nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game Game) : base(Game)
        {
        }
    }
}
