/*
 * Builds and draws a summary of one fish type's day: the type's sprite with lines of text stacked
 * beneath it. Callers set the type, feed in every school's figures through AddStats and breeding
 * counts through AddNumCanBreed, then call SetupText to turn the totals into text in the inner
 * TextDisplay. The counters only ever grow, because nothing here resets them. CalculateBoundingBox
 * and Draw both read the type's sprite, so SetFishType must come before layout or drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Galactic_Aquarium
{
	class FishSummaryDisplay : Widget
	{
		private TextDisplay m_TextDisplay;
		private FishType m_Type;
		/// <summary>
		/// Running totals summed over every school passed to AddStats; they start at zero and are
		/// never cleared.
		/// </summary>
		private int m_NumUnderweight;
		private int m_NumSeriouslyUnderweight;
        private int m_NumDiedOfStarvation;
		private int m_NumDiedOfNaturalCauses;
		private int m_NumDiedOfOldAge;
		private int m_NumEaten;
		private int m_NumSentIntoLimbo;
		private int m_NumCameOutOfLimbo;
		private int m_NumCanBreed;

        /// <summary>
        /// Write-only; it is forwarded straight to the inner text display.
        /// </summary>
        public float MaxWidth
        {
            set
            {
                m_TextDisplay.MaxWidth = value;
            }
        }

        public FishSummaryDisplay(SpriteBatch SpriteBatch,SpriteFont Font)
            : base(SpriteBatch)
        {
			m_TextDisplay = new TextDisplay(SpriteBatch,Font);
        }

		public FishType GetFishType()
        {
            return m_Type;
        }

		public void SetFishType(FishType Type)
		{
			m_Type = Type;
		}
		
		/// <summary>
		/// Underweight counts come from the school itself, while deaths and the eaten count come
		/// from its daily stats. The limbo flags are per-school booleans, so when one is set the
		/// school's whole current fish count is added; for example, a school of 6 flagged
		/// SentIntoLimbo adds 6.
		/// </summary>
		public void AddStats(School School)
		{
			m_NumUnderweight += School.GetNumUnderweight();
			m_NumSeriouslyUnderweight += School.GetNumSeriouslyUnderweight();
			m_NumDiedOfStarvation += School.GetDailyStats().NumDiedOfStarvation;
			m_NumDiedOfNaturalCauses += School.GetDailyStats().NumDiedOfNaturalCauses;
			m_NumDiedOfOldAge += School.GetDailyStats().NumDiedOfOldAge;
			m_NumEaten += School.GetDailyStats().NumEaten;
			if (School.GetDailyStats().SentIntoLimbo)
			{
				m_NumSentIntoLimbo += School.GetTotalNumFish();
			}
			if (School.GetDailyStats().CameOutOfLimbo)
			{
				m_NumCameOutOfLimbo += School.GetTotalNumFish();
			}
		}

		public void AddNumCanBreed(int Number)
		{
			m_NumCanBreed += Number;
		}

		/// <summary>
		/// A LastFish type short-circuits to a single success message and shows no statistics.
		/// Otherwise each line is written only when its count is above zero, in this fixed order.
		/// Singular or plural wording is chosen on count == 1, except for starvation, old age and
		/// rematerialising, which use the same wording for any count.
		/// </summary>
		public void SetupText()
		{
			if (m_Type.GetAbility() == FishType.SpecialAbility.LastFish)
			{
				AddText("You successfully bred ");
				AddText(m_Type.GetName());
				return;
			}
			
			if (m_NumCanBreed > 0)
			{
				AddText(m_NumCanBreed.ToString());
				if (m_NumCanBreed == 1)
				{
					AddText(" is now old enough to breed\n");
				}
				else
				{
					AddText(" are now old enough to breed\n");
				}
			}
			if (m_NumUnderweight > 0)
			{
				AddText(m_NumUnderweight.ToString());
				if (m_NumUnderweight == 1)
				{
					AddText(" is underweight\n");
				}
				else
				{
					AddText(" are underweight\n");
				}
			}
			if (m_NumSeriouslyUnderweight > 0)
			{
				AddText(m_NumSeriouslyUnderweight.ToString());
				if (m_NumSeriouslyUnderweight == 1)
				{
					AddText(" is seriously underweight\n");
				}
				else
				{
					AddText(" are seriously underweight\n");
				}
			}
			if (m_NumDiedOfStarvation > 0)
			{
				AddText(m_NumDiedOfStarvation.ToString());
				AddText(" died of starvation\n");
			}
			if (m_NumDiedOfNaturalCauses > 0)
			{
				AddText(m_NumDiedOfNaturalCauses.ToString());
				// Emo types get different wording for the same natural-causes count.
				if (m_Type.GetAbility() == FishType.SpecialAbility.Emo)
				{
					AddText(" died from utter despair\n");
				}
				else
				{
					AddText(" died of natural causes\n");
				}
			}
			if (m_NumDiedOfOldAge > 0)
			{
				AddText(m_NumDiedOfOldAge.ToString());
				AddText(" died of old age\n");
			}
			if (m_NumEaten > 0)
			{
				AddText(m_NumEaten.ToString());
				if (m_NumEaten == 1)
				{
					AddText(" was eaten\n");
				}
				else
				{
					AddText(" were eaten\n");
				}
			}
			if (m_NumSentIntoLimbo > 0)
			{
				AddText(m_NumSentIntoLimbo.ToString());
				if (m_NumSentIntoLimbo == 1)
				{
					AddText(" was sent to the future\n");
				}
				else
				{
					AddText(" were sent to the future\n");
				}
			}
			if (m_NumCameOutOfLimbo > 0)
			{
				AddText(m_NumCameOutOfLimbo.ToString());
				AddText(" rematerialised\n");
			}
		}

		public void AddText(string Line)
		{
			m_TextDisplay.Append(Line);
		}

		/// <summary>
		/// The text sits under the sprite, so the width is the larger of the two widths and the
		/// height is their sum. For example, a 64x32 sprite with 100x40 text gives a box from
		/// Position to Position + (100, 72), with z at zero.
		/// </summary>
		override public BoundingBox CalculateBoundingBox()
		{
			Sprite Sprite = m_Type.GetSprite();
			Vector2 SpriteSize = new Vector2(Sprite.SourceRectangle.Width,Sprite.SourceRectangle.Height);
			Vector2 TextSize = m_TextDisplay.CalculateTextSize();
			return new BoundingBox(new Vector3(Position,0),new Vector3(Position + new Vector2(Math.Max(SpriteSize.X,TextSize.X),SpriteSize.Y + TextSize.Y),0));
		}

		/// <summary>
		/// The sprite is drawn untinted with its top-left at the draw position. The text display is
		/// moved to just below the sprite on every call and is given a zero offset, because the
		/// offset is already folded into its position.
		/// </summary>
		override public void Draw(Vector2 Offset)
		{
			base.Draw(Offset);
			Vector2 DrawPos = Position + Offset;
			Sprite Sprite = m_Type.GetSprite();
			SpriteBatch.Draw(Sprite.Texture,DrawPos,Sprite.SourceRectangle,Color.White);

			Vector2 TextOffset = DrawPos + new Vector2(0,Sprite.SourceRectangle.Height);
			m_TextDisplay.Position = TextOffset;
			m_TextDisplay.Draw(new Vector2());
		}
    }
}
