using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
    // Displays TV safe and action safe areas on the screen as an overlay.
    // The action safe area is shown in red, and the title safe area in yellow.
    public class SafeAreaComponent : DrawableGameComponent
    {
        GraphicsDevice graphicsDevice;
        SpriteBatch spriteBatch;
        Texture2D tex;
        int width, height;
        int dx, dy;

        // Edit these lines to change the colours shown on the edges of the screen.
        Color notActionSafeColor = new Color(255, 0, 0, 127);
        Color notTitleSafeColor = new Color(255, 255, 0, 127);

        public SafeAreaComponent( Game Game )
            : base( Game )
        { }

        protected override void LoadContent()
        {
            graphicsDevice = Game.GraphicsDevice;
            spriteBatch = new SpriteBatch(graphicsDevice);
            // A 1×1 white texture, stretched over each band and tinted.
            tex = new Texture2D(graphicsDevice, 1, 1, false, SurfaceFormat.Color);
            tex.SetData(new Color[] { Color.White });
            // The viewport size is read once at load.
            width = graphicsDevice.Viewport.Width;
            height = graphicsDevice.Viewport.Height;
            // Each band is 5% of the side. At 1280×720, dx = 64 and dy = 36. The red band marks
            // the outer 5%, and the yellow band the next 5%.
            dx = (int)(width * 0.05);
            dy = (int)(height * 0.05);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // NonPremultiplied blends the 127 alpha in the colours as straight alpha.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // not action safe: red outer boundary
            spriteBatch.Draw(tex, new Rectangle(0, 0, width, dy), notActionSafeColor);
            spriteBatch.Draw(tex, new Rectangle(0, height - dy, width, dy), notActionSafeColor);
            // Side bars start at dy and are height - 2·dy tall, so they do not overlap the top and
            // bottom bars. Overlapping would double the tint in the corners.
            spriteBatch.Draw(tex, new Rectangle(0, dy, dx, height - 2 * dy), notActionSafeColor);
            spriteBatch.Draw(tex, new Rectangle(width - dx, dy, dx, height - 2 * dy), notActionSafeColor);

            // not title safe: yellow band just inside the red edges
            spriteBatch.Draw(tex, new Rectangle(dx, dy, width - 2 * dx, dy), notTitleSafeColor);
            spriteBatch.Draw(tex, new Rectangle(dx, height - 2 * dy, width - 2 * dx, dy), notTitleSafeColor);
            spriteBatch.Draw(tex, new Rectangle(dx, 2 * dy, dx, height - 4 * dy), notTitleSafeColor);
            spriteBatch.Draw(tex, new Rectangle(width - 2 * dx, 2 * dy, dx, height - 4 * dy), notTitleSafeColor);
            
            spriteBatch.End();
        }
    }
}
