using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
 /// <summary>
 /// Nine-slice frame: corners are drawn at source size, while edges and centre stretch to fill
 /// Size.
 /// </summary>
 class Window : Widget
 {
   Vector2 m_Size;
   public Vector2 Size
   {
     set { m_Size = value; }
   }
   /// <summary>
   /// Order is top left, top, top right, left, right, bottom left, bottom, bottom right; Draw
   /// relies on these indices.
   /// </summary>
   Sprite[] m_Edges = new Sprite[8];
   Sprite m_Centre;

   public Window(ISpriteStore SpriteStore, SpriteBatch SpriteBatch) : base (SpriteBatch)
   {
     m_Edges[0] = SpriteStore.GetSprite("Window Top Left");
     m_Edges[1] = SpriteStore.GetSprite("Window Top");
     m_Edges[2] = SpriteStore.GetSprite("Window Top Right");
     m_Edges[3] = SpriteStore.GetSprite("Window Left");
     m_Edges[4] = SpriteStore.GetSprite("Window Right");
     m_Edges[5] = SpriteStore.GetSprite("Window Bottom Left");
     m_Edges[6] = SpriteStore.GetSprite("Window Bottom");
     m_Edges[7] = SpriteStore.GetSprite("Window Bottom Right");
     m_Centre = SpriteStore.GetSprite("Window Middle");
   }

   /// <summary>
   /// Each piece's name is SpriteBaseName plus the suffixes the other constructor appends to
   /// "Window".
   /// </summary>
   public Window(ISpriteStore SpriteStore, SpriteBatch SpriteBatch, string SpriteBaseName)
     : base(SpriteBatch)
   {
     m_Edges[0] = SpriteStore.GetSprite(SpriteBaseName + " Top Left");
     m_Edges[1] = SpriteStore.GetSprite(SpriteBaseName + " Top");
     m_Edges[2] = SpriteStore.GetSprite(SpriteBaseName + " Top Right");
     m_Edges[3] = SpriteStore.GetSprite(SpriteBaseName + " Left");
     m_Edges[4] = SpriteStore.GetSprite(SpriteBaseName + " Right");
     m_Edges[5] = SpriteStore.GetSprite(SpriteBaseName + " Bottom Left");
     m_Edges[6] = SpriteStore.GetSprite(SpriteBaseName + " Bottom");
     m_Edges[7] = SpriteStore.GetSprite(SpriteBaseName + " Bottom Right");
     m_Centre = SpriteStore.GetSprite(SpriteBaseName + " Middle");
   }

   /// <summary>
   /// Size should be at least the combined border widths and heights, or the stretched pieces get
   /// zero or negative extents.
   /// </summary>
   public override void Draw(Vector2 Offset)
   {
     base.Draw(Offset);
     Vector2 Origin = Position + Offset;

     // The centre is drawn first so the border lands over it. With Size 100x80 and 8 px borders it
     // covers (8,8) at 84x64.
     Rectangle Centre = new Rectangle((int)Origin.X, (int)Origin.Y, (int)m_Size.X, (int)m_Size.Y);
     Centre.X += m_Edges[3].SourceRectangle.Width;
     Centre.Y += m_Edges[1].SourceRectangle.Height;
     Centre.Width -= m_Edges[3].SourceRectangle.Width;
     Centre.Width -= m_Edges[4].SourceRectangle.Width;
     Centre.Height -= m_Edges[1].SourceRectangle.Height;
     Centre.Height -= m_Edges[6].SourceRectangle.Height;
     SpriteBatch.Draw(m_Centre.Texture, Centre, m_Centre.SourceRectangle, Color.White);

     Origin = Position + Offset;
     SpriteBatch.Draw(m_Edges[0].Texture, Origin, m_Edges[0].SourceRectangle, Color.White);
     Origin.X += m_Edges[0].SourceRectangle.Width;
     // The top strip spans Size.X minus both top corner widths, and the top right corner starts
     // where it ends.
     Rectangle TopCentre = new Rectangle((int)Origin.X, (int)Origin.Y, (int)m_Size.X, m_Edges[1].SourceRectangle.Height);
     TopCentre.Width -= m_Edges[0].SourceRectangle.Width;
     TopCentre.Width -= m_Edges[2].SourceRectangle.Width;
     SpriteBatch.Draw(m_Edges[1].Texture, TopCentre, m_Edges[1].SourceRectangle, Color.White);
     Origin.X += TopCentre.Width;
     SpriteBatch.Draw(m_Edges[2].Texture, Origin, m_Edges[2].SourceRectangle, Color.White);

     Origin = Position + Offset;
     Origin.Y += m_Edges[0].SourceRectangle.Height;
     Rectangle Left = new Rectangle((int)Origin.X, (int)Origin.Y, m_Edges[3].SourceRectangle.Width, (int)m_Size.Y);
     Left.Height -= m_Edges[0].SourceRectangle.Height;
     Left.Height -= m_Edges[5].SourceRectangle.Height;
     SpriteBatch.Draw(m_Edges[3].Texture, Left, m_Edges[3].SourceRectangle, Color.White);

     Origin = Position + Offset;
     Origin.Y += m_Edges[1].SourceRectangle.Height;
     // The right strip starts one right-edge width in from the far side.
     Origin.X += m_Size.X;
     Origin.X -= m_Edges[4].SourceRectangle.Width;
     Rectangle Right = new Rectangle((int)Origin.X, (int)Origin.Y, m_Edges[4].SourceRectangle.Width, (int)m_Size.Y);
     Right.Height -= m_Edges[2].SourceRectangle.Height;
     Right.Height -= m_Edges[7].SourceRectangle.Height;
     SpriteBatch.Draw(m_Edges[4].Texture, Right, m_Edges[4].SourceRectangle, Color.White);

     Origin = Position + Offset;
     // Each bottom piece is placed by its own height so it ends flush with the bottom of Size.
     Origin.Y = Position.Y + Offset.Y + m_Size.Y;
     Origin.Y -= m_Edges[5].SourceRectangle.Height;
     SpriteBatch.Draw(m_Edges[5].Texture, Origin, m_Edges[5].SourceRectangle, Color.White);
     Origin.X += m_Edges[5].SourceRectangle.Width;

     Origin.Y = Position.Y + Offset.Y + m_Size.Y;
     Origin.Y -= m_Edges[6].SourceRectangle.Height;
     Rectangle BottomCentre = new Rectangle((int)Origin.X, (int)Origin.Y, (int)m_Size.X, m_Edges[6].SourceRectangle.Height);
     BottomCentre.Width -= m_Edges[5].SourceRectangle.Width;
     BottomCentre.Width -= m_Edges[7].SourceRectangle.Width;
     SpriteBatch.Draw(m_Edges[6].Texture, BottomCentre, m_Edges[6].SourceRectangle, Color.White);
     Origin.X += BottomCentre.Width;

     Origin.Y = Position.Y + Offset.Y + m_Size.Y;
     Origin.Y -= m_Edges[7].SourceRectangle.Height;
     SpriteBatch.Draw(m_Edges[7].Texture, Origin, m_Edges[7].SourceRectangle, Color.White);
   }

   public override BoundingBox CalculateBoundingBox()
   {
     // Covers Position to Position + Size at z = 0, without the draw offset.
     return new BoundingBox(new Vector3(Position, 0), new Vector3(Position + m_Size, 0));
   }
 }
}
