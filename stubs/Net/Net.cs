// Stand-in for XNA's Microsoft.Xna.Framework.Net: nothing in it is used, the namespace only has to exist.
namespace Microsoft.Xna.Framework.Net
{
}
