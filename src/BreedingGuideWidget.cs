/*
 * Builds and draws an info panel for one fish type. It shows the sprite, the name, and then either
 * a single notes block or three side-by-side columns: what the fish eats, which parent pairs breed
 * it, and its cost and life stats. Setup rebuilds every child from scratch. It places each new
 * text just below the current bounding box, then lifts whole columns into place and moves
 * everything to the origin. Draw and CalculateBoundingBox both work in coordinates offset by this
 * widget's Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
   class BreedingGuideWidget : Widget
   {
      SpriteWidget m_FishSprite;
      TextDisplay m_Name;
      TextDisplay m_Eats;
      TextDisplay m_BreedsFrom;

      /// <summary>
      /// Child widgets in the order they were added. Setup depends on that order: it records counts
      /// as index ranges so it can move whole columns afterwards.
      /// </summary>
      WidgetCollection m_Widgets;
      ScreenManager m_Manager;

      /// <summary>
      /// Vertical gap between the bottom of the name and the tops of the columns below it.
      /// </summary>
      const float c_NameSpacing = 12f;


      public BreedingGuideWidget( ScreenManager Manager )
         : base( Manager.SpriteBatch )
      {
         m_Widgets = new WidgetCollection();
         m_Manager = Manager;
      }


      /// <summary>
      /// Can be called again for another fish, because it starts by clearing every child. Most
      /// widgets are placed at CalculateBoundingBox().Max.Y, just under everything added so far, so
      /// the order of the Add calls decides the layout.
      /// </summary>
      public void Setup( FishType Fish )
      {
         m_Widgets.Widgets.Clear();
         ISpriteStore SpriteStore = (ISpriteStore)m_Manager.Game.Services.GetService( typeof( ISpriteStore ) );

         m_FishSprite = new SpriteWidget( m_Manager.SpriteBatch, Fish.GetSprite() );
         m_FishSprite.Origin = SpriteWidget.SpriteOrigin.TopLeft;
         m_FishSprite.Position = new Vector2( 0f, 0f );
         m_Widgets.Widgets.Add( m_FishSprite );

         // Horizontal centre line of the sprite. The name and the middle column are centred on it,
         // and the side columns sit c_MaxWidthPadding to either side.
         float HalfImageWidth = 0.5f*Fish.GetSprite().SourceRectangle.Width;

         // Columns wrap at 320 wide and their centres are 332 apart, which leaves a 12-unit gap
         // between neighbouring columns.
         const float c_MaxWidth = 320;
         const float c_MaxWidthPadding = 332;
         m_Name = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
         m_Widgets.Widgets.Add( m_Name );
         m_Name.Append( Fish.GetName() );
         m_Name.TextAlignment = TextDisplay.TextPosition.TopMiddle;
         m_Name.Position = new Vector2( HalfImageWidth, Fish.GetSprite().SourceRectangle.Height );
         // Top of every column, 12 below the name's bottom. It is read before any column exists so
         // the later offsets can be measured from it.
         float NextYPos = CalculateBoundingBox().Max.Y + c_NameSpacing;


         // LastFish fish show only their notes, in one block three columns wide centred under the
         // name, instead of the three columns.
         if ( Fish.GetAbility() == FishType.SpecialAbility.LastFish )
         {
            TextDisplay LastFish = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            LastFish.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            LastFish.Position = new Vector2( HalfImageWidth, NextYPos );
            LastFish.MaxWidth = 3*c_MaxWidth;
            LastFish.Append( Fish.GetNotes() );
            LastFish.Append( "\n" );
            m_Widgets.Widgets.Add( LastFish );
         }
         else
         {
            System.Collections.Generic.List<FishType> TypesEaten = Fish.GetTypesCanEat();
            m_Eats = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            m_Eats.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            // The left column starts here. EatenTypes lands under this heading because the heading
            // is by then the lowest widget.
            m_Eats.Position = new Vector2( HalfImageWidth - c_MaxWidthPadding, NextYPos );
            m_Eats.Append( "Eats" );
            m_Eats.DrawColour = new Color( 10, 182, 10, 255 );
            m_Widgets.Widgets.Add( m_Eats );
            TextDisplay EatenTypes = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            EatenTypes.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            EatenTypes.Position = new Vector2( HalfImageWidth - c_MaxWidthPadding, CalculateBoundingBox().Max.Y );
            EatenTypes.MaxWidth = c_MaxWidth;
            m_Widgets.Widgets.Add( EatenTypes );


            // Mystery fish hide the food list behind a single "?".
            if ( Fish.GetAbility() == FishType.SpecialAbility.Mystery )
            {
               EatenTypes.Append( "?" );
            }
            else
            {
               // Names are joined with ", " before all but the first; an empty list leaves the
               // text blank.
               bool FirstEatenType = true;
               foreach ( FishType FoodType in TypesEaten )
               {
                  if ( !FirstEatenType )
                  {
                     EatenTypes.Append( ", " );
                  }

                  EatenTypes.Append( FoodType.GetName() );
                  FirstEatenType = false;
               }
            }

            // Every child from this index up to FirstOtherInfoWidget belongs to the middle column.
            int FirstInfoWidget = m_Widgets.Widgets.Count;
            // Height of the left column, from NextYPos to its bottom. The middle column is built
            // below it and later lifted by exactly this amount.
            Vector2 EatsYOffset = new Vector2( 0f, CalculateBoundingBox().Max.Y - NextYPos );


            System.Collections.Generic.List<FishType.ParentTypes> ParentTypes = Fish.GetParentTypes();
            m_BreedsFrom = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            m_BreedsFrom.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            // Built under the left column for now, so each following line can use the bounding box
            // bottom. The offset loop later moves it up beside that column.
            m_BreedsFrom.Position = new Vector2( HalfImageWidth, CalculateBoundingBox().Max.Y );
            m_BreedsFrom.Append( "Breeds From" );
            m_BreedsFrom.DrawColour = new Color( 64, 180, 240, 255 );
            m_Widgets.Widgets.Add( m_BreedsFrom );

            if ( Fish.GetAbility() == FishType.SpecialAbility.Mystery )
            {
               TextDisplay NewType = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
               NewType.Append( "?" );
               NewType.Position = new Vector2( HalfImageWidth, CalculateBoundingBox().Max.Y );
               NewType.TextAlignment = TextDisplay.TextPosition.TopMiddle;
               NewType.MaxWidth = c_MaxWidth;
               m_Widgets.Widgets.Add( NewType );
            }
            else
            {
               // Each parent pair gets its own line, "A + B", stacked under the previous one.
               foreach ( FishType.ParentTypes ParentType in ParentTypes )
               {
                  TextDisplay ParentWidget = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
                  ParentWidget.Append( ParentType.Parent1.GetName() );
                  ParentWidget.Append( " + " );
                  ParentWidget.Append( ParentType.Parent2.GetName() );
                  ParentWidget.Position = new Vector2( HalfImageWidth, CalculateBoundingBox().Max.Y );
                  ParentWidget.TextAlignment = TextDisplay.TextPosition.TopMiddle;
                  ParentWidget.MaxWidth = c_MaxWidth;
                  m_Widgets.Widgets.Add( ParentWidget );
               }
            }

            int FirstOtherInfoWidget = m_Widgets.Widgets.Count;
            // Combined height of the left and middle columns as built, which is how far the right
            // column must rise. For example, with NextYPos 100 and the left column ending at 160,
            // the offset is 60; if the middle column ends at 220, it is lifted 60 to start at 100,
            // and the right column, built from 220, is lifted 120 to start at 100.
            Vector2 BreedsFromYOffset = new Vector2( 0f, CalculateBoundingBox().Max.Y - NextYPos );
            


            TextDisplay OtherInfo = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            OtherInfo.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            OtherInfo.Append( "Other Info" );
            OtherInfo.Position = new Vector2( HalfImageWidth + c_MaxWidthPadding, CalculateBoundingBox().Max.Y );
            OtherInfo.MaxWidth = c_MaxWidth;
            OtherInfo.DrawColour = new Color( 182, 182, 10, 255 );
            m_Widgets.Widgets.Add( OtherInfo );

            TextDisplay Cost = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            Cost.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            Cost.Append( "Initial Value: $" );
            // "N0" prints the cost with group separators and no decimals.
            Cost.Append( Fish.GetCost().ToString( "N0" ) );
            Cost.Position = new Vector2( HalfImageWidth + c_MaxWidthPadding, CalculateBoundingBox().Max.Y );
            m_Widgets.Widgets.Add( Cost );

            TextDisplay GrowthRate = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            GrowthRate.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            GrowthRate.Append( "Daily Growth: " );
            if ( Fish.GetAbility() == FishType.SpecialAbility.Mystery )
            {
               GrowthRate.Append( "?" );
            }
            else
            {
               GrowthRate.Append( Fish.GetDailyGrowthRate().ToString() );
               GrowthRate.Append( "g" );
            }
            GrowthRate.Position = new Vector2( HalfImageWidth + c_MaxWidthPadding, CalculateBoundingBox().Max.Y );
            m_Widgets.Widgets.Add( GrowthRate );

            TextDisplay MaxAge = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            MaxAge.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            MaxAge.Append( "Lifespan: " );
            if ( Fish.GetAbility() == FishType.SpecialAbility.Mystery )
            {
               MaxAge.Append( "?" );
            }
            else
            {
               MaxAge.Append( Fish.GetMaxAge().ToString() );
               MaxAge.Append( " days" );
            }
            MaxAge.Position = new Vector2( HalfImageWidth + c_MaxWidthPadding, CalculateBoundingBox().Max.Y );
            m_Widgets.Widgets.Add( MaxAge );

            TextDisplay Breedable = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            Breedable.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            Breedable.Append( "Fertile During Days: " );
            if ( Fish.GetAbility() == FishType.SpecialAbility.Mystery )
            {
               Breedable.Append( "?" );
            }
            else
            {
               Breedable.Append( Fish.GetMinAgeForBreeding().ToString() );
               Breedable.Append( " - " );
               Breedable.Append( Fish.GetMaxAgeForBreeding().ToString() );
            }
            Breedable.Position = new Vector2( HalfImageWidth + c_MaxWidthPadding, CalculateBoundingBox().Max.Y );
            m_Widgets.Widgets.Add( Breedable );

            TextDisplay Notes = new TextDisplay( m_Manager.SpriteBatch, m_Manager.SmallFont );
            Notes.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            Notes.Append( Fish.GetNotes() );
            Notes.Position = new Vector2( HalfImageWidth + c_MaxWidthPadding, CalculateBoundingBox().Max.Y );
            Notes.MaxWidth = c_MaxWidth;
            m_Widgets.Widgets.Add( Notes );

            //Sort out offsets
            for ( int i = FirstInfoWidget; i < FirstOtherInfoWidget; ++i )
            {
               m_Widgets.Widgets[i].Position -= EatsYOffset;
            }

            // The right column runs from FirstOtherInfoWidget to the end of the list, so any
            // widget added after Notes would be lifted with it.
            for ( int i = FirstOtherInfoWidget; i < m_Widgets.Widgets.Count; ++i )
            {
               m_Widgets.Widgets[i].Position -= BreedsFromYOffset;
            }
         }


         BoundingBox Bounds = CalculateBoundingBox();
         // The left column reaches into negative X, since its centre is 332 left of the sprite's
         // centre. Every child is therefore shifted by the negated minimum corner of the bounds,
         // which includes this widget's Position. With Position at zero, the panel's top-left ends
         // up at the origin.
         Vector2 NewPos = new Vector2( -Bounds.Min.X, -Bounds.Min.Y );
         foreach ( Widget InfoWidget in m_Widgets.Widgets )
         {
            InfoWidget.Position += NewPos;
         }
      }


      public override void Draw( Vector2 Offset )
      {
         base.Draw( Offset );

         // Children are drawn relative to this widget's Position plus the parent's offset.
         Vector2 NewOffset = Position + Offset;
         m_Widgets.Draw( NewOffset );
      }


      /// <summary>
      /// Area of all children moved by Position, so it is in the same coordinates as Position.
      /// Setup uses it both to stack lines and to normalise the layout.
      /// </summary>
      public override BoundingBox CalculateBoundingBox()
      {
         BoundingBox NewBox = m_Widgets.CalculateWidgetArea();
         NewBox.Min += new Vector3( Position, 0 );
         NewBox.Max += new Vector3( Position, 0 );

         return NewBox;
      }
   }
}
