// Stand-in for XNA's GamerServices.MessageBoxIcon, for the Guide stand-in's message boxes.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert,
    }
}
