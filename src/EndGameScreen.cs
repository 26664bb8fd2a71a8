using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace Galactic_Aquarium
{
 // Screen for the end of the game
 class EndGameScreen : Screen
 {
  // Streamer colours
  static readonly Color[] c_StreamerColours = {
         new Color(255, 60, 10, 255),
         new Color(60, 255, 0, 255),
         new Color(0, 60, 255, 255),
         new Color(60, 255, 180, 255),
         new Color(120, 60, 255, 255),
        };

  // Have the shells explode in a few flavours of rainbow
  static readonly Color[] c_FireworkColours = {
         new Color(255, 180, 180, 180),
         new Color(180, 255, 180, 180),
         new Color(180, 180, 255, 180),
        };

  // Have the sparkles be a rainbow!
  static readonly Color[] c_FireworkSparkleColours = {
         new Color(255, 0, 0, 255),
         new Color(0, 255, 0, 255),
         new Color(0, 0, 255, 255),
         new Color(255, 255, 0, 255),
         new Color(0, 255, 255, 255),
         new Color(255, 0, 255, 255),
         new Color(255, 180, 60, 255),
         new Color(180, 255, 60, 255),
         new Color(60, 180, 255, 255),
        };

  // Party object class to hold the sprite widget and movement variables
  class PartyObject
  {
   /// <summary>
   /// Pixels per second. Balloons move up and streamers move down.
   /// </summary>
   public float Speed = 0.0f;
   public SpriteWidget Sprite = null;
   /// <summary>
   /// Wobble phase in radians, seeded from the X position so objects sway out of step.
   /// </summary>
   public float Timer = 0.0f;
   public Vector2 Position = new Vector2();
  }

  // Firework rockets
  class Firework
  {
   public SpriteWidget Sprite = null;
   public Vector2 StartPos;
   public Vector2 Destination;
   /// <summary>
   /// Counts down from 1 to 0 over the flight. The firework explodes and respawns at 0.
   /// </summary>
   public float Timer = 0.0f;
   /// <summary>
   /// Fraction of the flight covered per second. At 0.3 a flight lasts about 3.3 s, and at 0.6
   /// about 1.7 s.
   /// </summary>
   public float Speed = 0.0f;
  }

  // State for the animation sequence
  enum Stages
  {
   /// <summary>
   /// Update steps through these in declared order. FadeOutThanks ends the screen.
   /// </summary>
   FadeInCongrats = 0,
   ShowCongrats,
   FadeOutCongrats,
   FadeInCompletedIn,
   ShowCompletedIn,
   FadeOutCompletedIn,
   DisplayStatsAndCredits,
   FadeInThanks,
   ShowThanks,
   FadeOutThanks,
  };

  // Credit widget and its vertical offset from the widget above
  struct CreditPositionInfo
  {
   /// <summary>
   /// The credit is placed YOffset pixels below the bottom of the widget before it in
   /// m_CreditPositions.
   /// </summary>
   public TextDisplay Credits;
   public float YOffset;

   public CreditPositionInfo(TextDisplay Display, float Offset)
   {
    Credits = Display;
    YOffset = Offset;
   }
  };

  // Fish info in credits
  class FishInfo
  {
   public SpriteWidget FishSprite;
   public TextDisplay StatInfo;
  };

  // Timing values for fading in/out
  const float c_FadeSpeed = 1.0f;
  /// <summary>
  /// Seconds each message stays fully opaque. Each fade lasts 1 / c_FadeSpeed seconds.
  /// </summary>
  const float c_ShowTime = 2.0f;

  // Speed the credits should scroll
  const float c_CreditsScrollSpeed = 50.0f;

  // Balloon speeds
  const float c_MinBalloonSpeed = 75.0f;
  const float c_MaxBalloonSpeed = 55.0f;
  /// <summary>
  /// Radians per second added to the wobble phase of balloons and streamers.
  /// </summary>
  const float c_BalloonWobbleSpeed = 0.5f;

  // Balloon count
  const int c_NumBalloons = 5;

  // Streamer count
  const int c_NumStreamers = 10;

  // Streamer speed
  static readonly float c_MaxStreamerSpeed = 100.0f;
  /// <summary>
  /// Streamers fall at a random speed between 75 and 100 pixels per second.
  /// </summary>
  static readonly float c_MinStreamerSpeed = 75.0f;

  // Firework count
  const int c_NumFireworks = 4;

  // Firework number of particles produced on explosion
  const int c_NumFireworkParticles = 50;

  // How fast sparkles move
  static readonly float c_MinSparkleSpeed = 30.0f;
  /// <summary>
  /// Sparkles leave an explosion at a random speed between 30 and 150 pixels per second.
  /// </summary>
  static readonly float c_MaxSparkleSpeed = 150.0f;

  // How fast fireworks move
  static readonly float c_MinFireworkSpeed = 0.3f; // These aren't speeds, but use them
  static readonly float c_MaxFireworkSpeed = 0.6f; // to calculate speed

  // Messages for the victory screen
  TextDisplay m_Congratulations;
  TextDisplay m_CompletedIn;
  
  // Credits and thanks displays
  WidgetCollection m_Credits;
  TextDisplay m_Thanks;

  // Current screen stage
  Stages m_CurrentStage;

  // Timer for progressing screen stages
  float m_Timer = 0.0f;

  // Credits offset
  Vector2 m_CreditsOffset = new Vector2(0.0f, 0.0f);
  
  // Maintain the performed length of the credits to enable skipping
  float m_CreditsLength = 0.0f;

  // Stat display
  TextDisplay m_NumDaysPlayed;
  TextDisplay m_TotalNumFishBought;
  TextDisplay m_TotalNumFishSold;
  TextDisplay m_TotalNumFishBred;
  TextDisplay m_EndingNetWorth;
  TextDisplay m_HighestNetWorth;
  TextDisplay m_MostFishBred;

  // Balloon objects
  List<PartyObject> m_Balloons = new List<PartyObject>();

  // Streamers
  List<PartyObject> m_Streamers = new List<PartyObject>();

  // Sparkle particles for fireworks
  ParticlePool m_Particles = null;

  // Firework rockets
  List<Firework> m_Fireworks = new List<Firework>();

  // Sparkle sprite
  Sprite m_SparkleSprite;

  // Clips the credits to their window
  RasterizerState m_ScissorState = new RasterizerState { ScissorTestEnable = true };

  // Indicates if the screen has transitioned in yet or not.  Used to defer explosion processing
  bool m_HasTransitionedIn = false;

  // Fish to mention in credits
  FishInfo m_MostBought;
  FishInfo m_MostSold;
  FishInfo m_MostBred;

  // Credit positions adjusted for images being added
  List<CreditPositionInfo> m_CreditPositions = new List<CreditPositionInfo>();

  // Win music
  private SoundEffect m_WinMusic = null;
  // Win music instance
  private SoundEffectInstance m_WinMusicInstance = null;
  // Last value for the music volume
  private float m_LastMusicVolume;

  /// <summary>
  /// The party objects, the messages and the credits are built once here. Activate only resets and
  /// fills them for each visit.
  /// </summary>
  public EndGameScreen(ScreenManager Manager)
   : base(Manager, false)													// Don't register for input, we'll deal with the input we want
  {
   SetupBalloons();
   SetupStreamers();
   SetupFireworks();
   
   // Congratulations text
   m_Congratulations = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_Congratulations.Append("Congratulations!");
   m_Congratulations.TextAlignment = TextDisplay.TextPosition.Centre;
   m_Congratulations.Position = 0.5f * Manager.WindowSize;
   Widgets.Add(m_Congratulations);

   // Completed in text
   m_CompletedIn = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_CompletedIn.TextAlignment = TextDisplay.TextPosition.Centre;
   m_CompletedIn.Position = 0.5f * Manager.WindowSize;
   Widgets.Add(m_CompletedIn);

   // Thanks text
   m_Thanks = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_Thanks.Append("Thanks for playing.");
   m_Thanks.TextAlignment = TextDisplay.TextPosition.Centre;
   m_Thanks.Position = 0.5f * Manager.WindowSize;
   Widgets.Add(m_Thanks);

   // Credits for the game
   m_Credits = new WidgetCollection();
   m_CreditPositions = new List<CreditPositionInfo>();
   // SetupCredits creates the stat displays that Activate later fills, so it must run before any
   // Activate.
   SetupCredits();

   // Win music
   m_WinMusic = Manager.Game.Content.Load<SoundEffect>("Music\\Island_Fever");
  }

  // Setup the fireworks for the victory screen
  void SetupFireworks()
  {
   m_Fireworks = new List<Firework>();
   m_Particles = new ParticlePool();

   // Get sparkle sprite
   ISpriteStore SpriteStore = Manager.Game.Services.GetService(typeof(ISpriteStore)) as ISpriteStore;
   m_SparkleSprite = SpriteStore.GetSprite("Particle1");

   // Create sprite for firework
   Sprite FireworkSprite = SpriteStore.GetSprite("Firework");
   for (int x = 0; x < c_NumFireworks; ++x)
   {
    // Create new firework auto pop objects
    Firework FireworkSpot = new Firework();

    // Create sprite
    FireworkSpot.Sprite = new SpriteWidget(Manager.SpriteBatch, FireworkSprite);
    // Clamping is off because these sprites start and respawn outside the window.
    FireworkSpot.Sprite.ClampPos = false;

    // Each rocket keeps one random tint for the life of the screen.
    FireworkSpot.Sprite.DrawColour = c_FireworkColours[Game.Rand.Next(c_FireworkColours.Length)];

    // Add to the widget mix
    Widgets.Add(FireworkSpot.Sprite);

    // Add to the firework list
    m_Fireworks.Add(FireworkSpot);
   }
  }

  // Setup the streamers for the victory screen
  void SetupStreamers()
  {
   m_Streamers = new List<PartyObject>();

   // Get streamer sprite
   ISpriteStore SpriteStore = Manager.Game.Services.GetService(typeof(ISpriteStore)) as ISpriteStore;
   Sprite StreamerSprite = SpriteStore.GetSprite("Streamer");
   for (int x = 0; x < c_NumStreamers; ++x)
   {
    // Create new streamer object
    PartyObject Streamer = new PartyObject();

    // Create sprite
    Streamer.Sprite = new SpriteWidget(Manager.SpriteBatch, StreamerSprite);
    Streamer.Sprite.ClampPos = false;

    Streamer.Sprite.DrawColour = c_StreamerColours[Game.Rand.Next(c_StreamerColours.Length)];

    // Pick speeds
    Streamer.Speed = c_MinStreamerSpeed + ((float) Game.Rand.NextDouble() * (c_MaxStreamerSpeed - c_MinStreamerSpeed));

    // Add it to the widget world!
    Widgets.Add(Streamer.Sprite);

    // Add it to the streamer list
    m_Streamers.Add(Streamer);
   }
  }

  // Setup the balloons for the victory screen
  void SetupBalloons()
  {
   m_Balloons = new List<PartyObject>();

   // Get red balloon sprite
   ISpriteStore SpriteStore = Manager.Game.Services.GetService(typeof(ISpriteStore)) as ISpriteStore;
   Sprite RedBalloonSprite = SpriteStore.GetSprite("Red Balloon");
   for (int x = 0; x < c_NumBalloons; ++x)
   {
    // Create new balloon object
    PartyObject Balloon = new PartyObject();

    // Create sprite
    Balloon.Sprite = new SpriteWidget(Manager.SpriteBatch, RedBalloonSprite);
    Balloon.Sprite.ClampPos = false;

    // Pick speed
    Balloon.Speed = c_MinBalloonSpeed + ((float) Game.Rand.NextDouble() * (c_MaxBalloonSpeed - c_MinBalloonSpeed));

    // Add it to the widget world!
    Widgets.Add(Balloon.Sprite);

    // Add it to the balloon list
    m_Balloons.Add(Balloon);
   }

   // Get yellow balloon sprite
   Sprite YellowBalloonSprite = SpriteStore.GetSprite("Yellow Balloon");
   for (int x = 0; x < c_NumBalloons; ++x)
   {
    // Create new balloon object
    PartyObject Balloon = new PartyObject();

    // Create sprite
    Balloon.Sprite = new SpriteWidget(Manager.SpriteBatch, YellowBalloonSprite);
    Balloon.Sprite.ClampPos = false;

    // Pick speed
    Balloon.Speed = c_MinBalloonSpeed + ((float) Game.Rand.NextDouble() * (c_MaxBalloonSpeed - c_MinBalloonSpeed));

    // Add it to the widget world!
    Widgets.Add(Balloon.Sprite);

    // Add it to the balloon list
    m_Balloons.Add(Balloon);
   }

   // Get blue balloon sprite
   Sprite BlueBalloonSprite = SpriteStore.GetSprite("Blue Balloon");
   for (int x = 0; x < c_NumBalloons; ++x)
   {
    // Create new balloon object
    PartyObject Balloon = new PartyObject();

    // Create sprite
    Balloon.Sprite = new SpriteWidget(Manager.SpriteBatch, BlueBalloonSprite);
    Balloon.Sprite.ClampPos = false;

    // Pick speed
    Balloon.Speed = c_MinBalloonSpeed + ((float) Game.Rand.NextDouble() * (c_MaxBalloonSpeed - c_MinBalloonSpeed));

    // Add it to the widget world!
    Widgets.Add(Balloon.Sprite);

    // Add it to the balloon list
    m_Balloons.Add(Balloon);
   }
  }

  public override void Activate()
  {
   base.Activate();

   // Start at the congratulations message
   m_CurrentStage = Stages.FadeInCongrats;
   // The congratulations text starts fully transparent, and Draw fades it in from alpha 0.
   m_Congratulations.Visible = true;
   m_Congratulations.DrawColour = new Color(255, 255, 255, 0);												// Start transparent
   m_CompletedIn.Visible = false;
   m_Thanks.Visible = false;

   // Reset timer
   m_Timer = 0.0f;

   // End game music
   Game MainGame = Manager.Game as Game;
   // Stop background music
   MainGame.StopBGMusic();

   // Get current ambient volume
   m_LastMusicVolume = MediaPlayer.Volume;
   // Music player has its own track: ambient volume is 0
   if (MediaPlayer.GameHasControl == false)
    m_LastMusicVolume = 0.0f;

   // Start playing it
   m_WinMusicInstance = m_WinMusic.CreateInstance();
   // The music follows the player's music volume. When the game does not control media playback,
   // the win music is muted so it does not play over the player's own music.
   m_WinMusicInstance.Volume = m_LastMusicVolume;
   m_WinMusicInstance.IsLooped = true;
   // Looped until GoToPressStart stops it. A new instance is created on every activation and
   // disposed there.
   m_WinMusicInstance.Play();

   // Modify stats based on the final values
   m_CompletedIn.ClearText();
   m_CompletedIn.Append("You bred all the fish in ");
   m_CompletedIn.Append(MainGame.GetPlayStats().NumDaysPlayed.ToString("N0"));
   m_CompletedIn.Append(" days!");

   // Initialise credit details
   m_NumDaysPlayed.ClearText();
   m_TotalNumFishBought.ClearText();
   m_TotalNumFishSold.ClearText();
   m_TotalNumFishBred.ClearText();
   m_EndingNetWorth.ClearText();
   m_HighestNetWorth.ClearText();
   m_MostFishBred.ClearText();

   m_NumDaysPlayed.Append("Number of days played: ");
   m_NumDaysPlayed.Append(MainGame.GetPlayStats().NumDaysPlayed.ToString("N0"));

   // CalculatedNetWorth is the value set by the last Summary.Setup, which runs on each day
   // advance.
   SummaryScreen SummaryMenu = Manager.GetScreen(ScreenManager.Menus.Summary) as SummaryScreen;
   m_EndingNetWorth.Append("Net worth: $");
   m_EndingNetWorth.Append(SummaryMenu.CalculatedNetWorth.ToString("N0"));

   m_HighestNetWorth.Append("Highest net worth: $");
   m_HighestNetWorth.Append(MainGame.GetPlayStats().HighestNetWorth.ToString("N0"));

   // The totals add up the per-type counts in each stats dictionary.
   decimal TotalFishBought = 0;
   foreach (KeyValuePair<FishType, decimal> FishBoughtInfo in MainGame.GetPlayStats().FishBought)
    TotalFishBought += FishBoughtInfo.Value;
   m_TotalNumFishBought.Append("Total number of fish bought: ");
   m_TotalNumFishBought.Append(TotalFishBought.ToString("N0"));

   decimal TotalFishSold = 0;
   foreach (KeyValuePair<FishType, decimal> FishSoldInfo in MainGame.GetPlayStats().FishSold)
    TotalFishSold += FishSoldInfo.Value;
   m_TotalNumFishSold.Append("Total number of fish sold: ");
   m_TotalNumFishSold.Append(TotalFishSold.ToString("N0"));

   decimal TotalFishBred = 0;
   foreach (KeyValuePair<FishType, decimal> FishBredInfo in MainGame.GetPlayStats().FishBred)
    TotalFishBred += FishBredInfo.Value;
   m_TotalNumFishBred.Append("Total number of fish bred: ");
   m_TotalNumFishBred.Append(TotalFishBred.ToString("N0"));

   // Setup fish sprites
   SetupFishInfo();

   // Position credits roughly
   m_CreditsOffset = new Vector2(0.0f, Manager.WindowSize.Y);
   // The credits start just below the window, at offset = window height. They stop scrolling once
   // the offset passes -m_CreditsLength, so the whole list has scrolled off the top.
   m_CreditsLength = m_Credits.CalculateWidgetArea().Max.Y;

   // Haven't transitioned in yet
   m_HasTransitionedIn = false;

   // Init balloons
   InitBalloons();

   // Init streamers
   InitStreamers();

   // Init fireworks
   InitialiseFireworks();
  }

  // Handle when in the guide flow
  internal override void UpdateDuringGuide()
  {
   // Keeps the win music volume in step with the player's music volume while the guide is open.
   base.UpdateDuringGuide();

   // If the user has decided to play their own music, default volume to the level set on their player and update sound
   // to reflect the new music volume
   if (MediaPlayer.GameHasControl == true)
   {
    // Only updated on a change, so the instance volume is not reset every frame.
    if (MediaPlayer.Volume != m_LastMusicVolume)
    {
     m_LastMusicVolume = MediaPlayer.Volume;
     m_WinMusicInstance.Volume = m_LastMusicVolume;
    }
   }
   // Otherwise make sure the music is silenced
   else if (m_LastMusicVolume != 0.0f)
   {
    m_LastMusicVolume = 0.0f;
    m_WinMusicInstance.Volume = 0.0f;
   }
  }

  // Setup the credit positions when fish have been added
  void SetupCreditPositions(Widget LastWidget)
  {
   // Stacks each credit under the previous one, starting from LastWidget. This assumes the list is
   // in display order.
   float X = Manager.WindowSize.X * 0.5f;

   // These need to be set before states increment
   foreach (CreditPositionInfo Position in m_CreditPositions)
   {
    Position.Credits.Position = new Vector2(X, LastWidget.CalculateBoundingBox().Max.Y + Position.YOffset);
    LastWidget = Position.Credits;
   }
  }

  // Setup the fish variables
  void SetupFishInfo()
  {
   // Finds the non-food types with the highest bought, sold and bred counts. Each stats dictionary
   // needs an entry for every such type.
   Game MainGame = Manager.Game as Game;
   PlayStats Stats = MainGame.GetPlayStats();

   decimal MostFishBought = 0;
   FishType MostFishBoughtType = null;

   decimal MostFishSold = 0;
   FishType MostFishSoldType = null;

   decimal MostFishBred = 0;
   FishType MostFishBredType = null;

   foreach (FishType Type in MainGame.GetFishDatabase().GetTypes())
   {
    // Don't count fish food
    if (Type.IsFishFood() == true)
     continue;

    // A strict > means ties keep the type found first. A count of 0 leaves the type null, and its
    // image and text are hidden.
    if (Stats.FishBought[Type] > MostFishBought)
    {
     MostFishBought = Stats.FishBought[Type];
     MostFishBoughtType = Type;
    }

    if (Stats.FishSold[Type] > MostFishSold)
    {
     MostFishSold = Stats.FishSold[Type];
     MostFishSoldType = Type;
    }

    if (Stats.FishBred[Type] > MostFishBred)
    {
     MostFishBred = Stats.FishBred[Type];
     MostFishBredType = Type;
    }
   }

   // The first shown fish sits 48 px below the last stat line. Each later fish sits 16 px below
   // the text before it.
   float FishSpace = 48.0f;
   float TextSpace = 16.0f; // There's less space between the text and the fish
   float XPos = Manager.WindowSize.X * 0.5f;
   Widget FishPosition = m_MostFishBred;
   float Offset = FishSpace;
   if (MostFishBoughtType != null)
   {
    m_MostBought.FishSprite.SetSprite(MostFishBoughtType.GetSprite());
    m_MostBought.StatInfo.ClearText();
    m_MostBought.StatInfo.Append("Most Bought (");
    m_MostBought.StatInfo.Append(MostFishBought.ToString("N0"));
    m_MostBought.StatInfo.Append(")");
    // Positions are sprite centres, so half the sprite height is added. For example, a previous
    // bottom of 300 plus 48 plus half of a 64 px sprite puts the centre at 380.
    m_MostBought.FishSprite.Position = new Vector2(XPos, FishPosition.CalculateBoundingBox().Max.Y + Offset + (0.5f * MostFishBoughtType.GetSprite().SourceRectangle.Height));
    m_MostBought.StatInfo.Position = new Vector2(XPos, m_MostBought.FishSprite.CalculateBoundingBox().Max.Y + TextSpace);
    FishPosition = m_MostBought.StatInfo;
    m_MostBought.FishSprite.Visible = true;
    m_MostBought.StatInfo.Visible = true;
    // A shown image moves the chain down. A hidden one leaves FishPosition and Offset unchanged,
    // so there is no gap.
    Offset = TextSpace;
   }
   else
   {
    m_MostBought.FishSprite.Visible = false;
    m_MostBought.StatInfo.Visible = false;
   }

   if (MostFishSoldType != null)
   {
    m_MostSold.FishSprite.SetSprite(MostFishSoldType.GetSprite());
    m_MostSold.StatInfo.ClearText();
    m_MostSold.StatInfo.Append("Most Sold (");
    m_MostSold.StatInfo.Append(MostFishSold.ToString("N0"));
    m_MostSold.StatInfo.Append(")");
    m_MostSold.FishSprite.Position = new Vector2(XPos, FishPosition.CalculateBoundingBox().Max.Y + Offset + (0.5f * MostFishSoldType.GetSprite().SourceRectangle.Height));
    m_MostSold.StatInfo.Position = new Vector2(XPos, m_MostSold.FishSprite.CalculateBoundingBox().Max.Y + TextSpace);
    FishPosition = m_MostSold.StatInfo;
    m_MostSold.FishSprite.Visible = true;
    m_MostSold.StatInfo.Visible = true;
    Offset = TextSpace;
   }
   else
   {
    m_MostSold.FishSprite.Visible = false;
    m_MostSold.StatInfo.Visible = false;
   }

   if (MostFishBredType != null)
   {
    m_MostBred.FishSprite.SetSprite(MostFishBredType.GetSprite());
    m_MostBred.StatInfo.ClearText();
    m_MostBred.StatInfo.Append("Most Bred (");
    m_MostBred.StatInfo.Append(MostFishBred.ToString("N0"));
    m_MostBred.StatInfo.Append(")");
    m_MostBred.FishSprite.Position = new Vector2(XPos, FishPosition.CalculateBoundingBox().Max.Y + Offset + (0.5f * MostFishBredType.GetSprite().SourceRectangle.Height));
    m_MostBred.StatInfo.Position = new Vector2(XPos, m_MostBred.FishSprite.CalculateBoundingBox().Max.Y + TextSpace);
    FishPosition = m_MostBred.StatInfo;
    m_MostBred.FishSprite.Visible = true;
    m_MostBred.StatInfo.Visible = true;
    Offset = TextSpace;
   }
   else
   {
    m_MostBred.FishSprite.Visible = false;
    m_MostBred.StatInfo.Visible = false;
   }

   // Adjust credits to fit the images
   SetupCreditPositions(FishPosition);
  }

  // Setup the start point for the fireworks
  void InitialiseFireworks()
  {
   foreach (Firework Spot in m_Fireworks)
   {
    // Place it below screen
    Vector2 StartPos = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, (1.0f + (float) Game.Rand.NextDouble()) * Manager.WindowSize.Y + 0.5f * Spot.Sprite.GetSprite().SourceRectangle.Height);
    Spot.Sprite.Position = StartPos;
    Spot.StartPos = StartPos;

    // Destination is somewhere towards the top of the screen
    Vector2 Destination = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, 0.5f * (float) Game.Rand.NextDouble() * Manager.WindowSize.Y);
    Spot.Destination = Destination;

    // Adjust timer to reset for explosion
    Spot.Timer = 1.0f;
    // The starting speed falls between 0.3 and 0.6.
    Spot.Speed = c_MinFireworkSpeed + (float) Game.Rand.NextDouble() * c_MinFireworkSpeed;
   }
  }

  // Setup the start point for the balloons
  void InitBalloons()
  {
   foreach (PartyObject Balloon in m_Balloons)
   {
    // Put the balloon off the screen, make its position somewhere along the bottom
    Vector2 NewPosition = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, (1.0f + (float) Game.Rand.NextDouble()) * Manager.WindowSize.Y + 0.5f * Balloon.Sprite.GetSprite().SourceRectangle.Height);
    // Balloons start one to two window heights below the screen, so they drift in at different
    // times.
    Balloon.Sprite.Position = Balloon.Position = NewPosition;

    // Base wibble off x position
    Balloon.Timer = NewPosition.X;
   }
  }

  // Setup the start point for the streamers
  void InitStreamers()
  {
   foreach (PartyObject Streamer in m_Streamers)
   {
    // Put the streamer off the screen, make its position somewhere along the screen
    Vector2 NewPosition = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, -(float) Game.Rand.NextDouble() * Manager.WindowSize.Y + 0.5f * Streamer.Sprite.GetSprite().SourceRectangle.Height);
    // Streamers start up to one window height above the top, so they fall in at different times.
    Streamer.Sprite.Position = Streamer.Position = NewPosition;

    // Base wibble off x position
    Streamer.Timer = NewPosition.X;

    // Wibble streamers a little
    Streamer.Sprite.Rotation = 0.25f * (float) Math.Sin(NewPosition.X);
   }
  }

  public override void Update(GameTime gameTime)
  {
   // The credit widgets update even while the transition plays. Everything below waits for it.
   base.Update(gameTime);

   // Widget updates
   m_Credits.UpdateWidgets(gameTime);

   // Wait for screen to transition
   if (Manager.IsTransitionPlaying() == true && m_HasTransitionedIn == false)
    return;

   // We've transitioned in
   m_HasTransitionedIn = true;

   // Work out time delta
   float DeltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

   // Find out where we are, update appropriately
   switch (m_CurrentStage)
   {
    // Every fade stage runs its timer from 0 to c_FadeSpeed. With c_FadeSpeed at 1, that is one
    // second, and Draw maps the timer to alpha.
    case Stages.FadeInCongrats:
     {
      // Increment timer
      m_Timer += DeltaTime * c_FadeSpeed;

      // Finished?
      if (m_Timer > c_FadeSpeed)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.ShowCongrats;
      }

      break;
     }

    case Stages.ShowCongrats:
     {
      // Increment timer
      m_Timer += DeltaTime;

      // Finished?
      if (m_Timer > c_ShowTime)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.FadeOutCongrats;
      }

      break;
     }

    case Stages.FadeOutCongrats:
     {
      // Increment timer
      m_Timer += DeltaTime * c_FadeSpeed;

      // Finished?
      if (m_Timer > c_FadeSpeed)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.FadeInCompletedIn;
      }

      break;
     }

    case Stages.FadeInCompletedIn:
     {
      // Increment timer
      m_Timer += DeltaTime * c_FadeSpeed;

      // Finished?
      if (m_Timer > c_FadeSpeed)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.ShowCompletedIn;
      }

      break;
     }

    case Stages.ShowCompletedIn:
     {
      // Increment timer
      m_Timer += DeltaTime;

      // Finished?
      if (m_Timer > c_ShowTime)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.FadeOutCompletedIn;
      }

      break;
     }

    case Stages.FadeOutCompletedIn:
     {
      // Increment timer
      m_Timer += DeltaTime * c_FadeSpeed;

      // Finished?
      if (m_Timer > c_FadeSpeed)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.DisplayStatsAndCredits;
      }

      break;
     }

    // This stage has no timer. It ends when the credits have scrolled off the top.
    case Stages.DisplayStatsAndCredits:
     {
      // Move credits
      m_CreditsOffset.Y -= DeltaTime * c_CreditsScrollSpeed;

      // At end of stats, show thanks
      if (m_CreditsOffset.Y < (-m_CreditsLength))
      {
       // Next stage
       m_CurrentStage = Stages.FadeInThanks;
      }

      break;
     }

    case Stages.FadeInThanks:
     {
      // Increment timer
      m_Timer += DeltaTime * c_FadeSpeed;

      // Finished?
      if (m_Timer > c_FadeSpeed)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.ShowThanks;
      }

      break;
     }

    case Stages.ShowThanks:
     {
      // Increment timer
      m_Timer += DeltaTime;

      // Finished?
      if (m_Timer > c_ShowTime)
      {
       // Reset timer
       m_Timer = 0.0f;

       // Next stage
       m_CurrentStage = Stages.FadeOutThanks;
      }

      break;
     }

    // The timer is not reset here, because GoToPressStart leaves this screen.
    case Stages.FadeOutThanks:
     {
      // Increment timer
      m_Timer += DeltaTime * c_FadeSpeed;

      // Finished?
      if (m_Timer > c_FadeSpeed)
      {
       // Back to press start screen
       GoToPressStart();
      }

      break;
     }
   }

   // Work out visibility of text
   if (m_CurrentStage == Stages.FadeInCongrats || m_CurrentStage == Stages.ShowCongrats || m_CurrentStage == Stages.FadeOutCongrats)
    m_Congratulations.Visible = true;
   else
    m_Congratulations.Visible = false;
   // Only the message for the current stage is visible, so finished messages are hidden even after
   // their fade.
   if (m_CurrentStage == Stages.FadeInCompletedIn || m_CurrentStage == Stages.ShowCompletedIn || m_CurrentStage == Stages.FadeOutCompletedIn)
    m_CompletedIn.Visible = true;
   else
    m_CompletedIn.Visible = false;
   if (m_CurrentStage == Stages.FadeInThanks || m_CurrentStage == Stages.ShowThanks || m_CurrentStage == Stages.FadeOutThanks)
    m_Thanks.Visible = true;
   else
    m_Thanks.Visible = false;

   // Update balloons
   UpdateBalloons(DeltaTime);

   // Update streamers
   UpdateStreamers(DeltaTime);

   // Update fireworks
   UpdateFirworks(DeltaTime);

   // Update particles
   m_Particles.Update(gameTime);
  }

  // Update the fireworks
  void UpdateFirworks(float DeltaTime)
  {
   // For each firework
   foreach (Firework Spot in m_Fireworks)
   {
    // Decrement timer
    Spot.Timer -= DeltaTime * Spot.Speed;

    // Work out position
    Vector2 CurrentPosition = Spot.Sprite.Position;

    // Work out x position
    float Xt = 1.0f - Spot.Timer;
    // X moves linearly with the flight fraction. Y follows an eased curve computed from the same
    // fraction.
    float Xdt = 1.0f - Spot.Timer;

    // Work out new y position
    Xdt = (float) (Math.Sin(Xdt * 0.55f * Math.PI) / Math.Sin(0.55f * Math.PI));

    // New position reached, plus explosion event
    Vector2 NewPos = new Vector2();
    // Interpolates from StartPos to Destination. At a fraction of 0.5, X is halfway, while Y is
    // sin(0.275π)/sin(0.55π), about 0.77 of the way.
    NewPos.X = (Xt * Spot.Destination.X) + ((1.0f - Xt) * Spot.StartPos.X);
    // The sine runs past its peak at a fraction of about 0.91, so Y rises about 1.3% beyond the
    // destination and settles back onto it at 1.
    NewPos.Y = (Xdt * Spot.Destination.Y) + ((1.0f - Xdt) * Spot.StartPos.Y);
    Spot.Sprite.Position = NewPos;

    // Work out difference in movement
    Vector2 PosChange = NewPos - CurrentPosition;
    // The rocket points along its last frame's movement.
    Spot.Sprite.Rotation = (float) Math.Atan2(PosChange.Y, PosChange.X);

    // If we're done, explode!
    if (Spot.Timer <= 0.0f)
    {
     // Work out the vertical acceleration the particles should be under
     Vector2 Acceleration = new Vector2(0.0f, 200.0f);

     // Create particles at explosion point
     for (int x = 0; x < c_NumFireworkParticles; ++x)
     {
      // Work out direction and speed
      float Angle = (float) (Game.Rand.NextDouble() * 2.0 * Math.PI);
      // Directions are random unit vectors scaled by the sparkle speed. The sparkles then fall
      // under a downward acceleration of 200 pixels per second squared.
      Vector2 ParticleDir = new Vector2((float) Math.Sin(Angle), (float) Math.Cos(Angle));
      float Speed = c_MinSparkleSpeed + (float) (Game.Rand.NextDouble() * (c_MaxSparkleSpeed - c_MinSparkleSpeed));
      ParticleDir *= Speed;

      // Add the particle
      ParticlePool.Particle NewParticle = m_Particles.CreateParticle(m_SparkleSprite, Spot.Sprite.Position, ParticleDir, 1.0f);
      NewParticle.Acceleration = Acceleration;

      // Set colour
      NewParticle.Colour = c_FireworkSparkleColours[Game.Rand.Next(c_FireworkSparkleColours.Length)];
     }

     // Make some noise
     Game.Audio.PlayCue(AudioComponent.SFX.FireworkExplosion);

     // Move the firework back below the screen and start it off again!
     Vector2 StartPos = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, (1.0f + (float) Game.Rand.NextDouble()) * Manager.WindowSize.Y + 0.5f * Spot.Sprite.GetSprite().SourceRectangle.Height);
     // The rocket respawns below the screen with a new target and a new speed between 0.3 and 0.6.
     Spot.Sprite.Position = StartPos;
     Spot.StartPos = StartPos;

     // Destination is somewhere towards the top of the screen
     Vector2 Destination = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, 0.5f * (float) Game.Rand.NextDouble() * Manager.WindowSize.Y);
     Spot.Destination = Destination;

     // Adjust timer to reset for explosion
     Spot.Timer = 1.0f;
     Spot.Speed = c_MinFireworkSpeed + ((float) Game.Rand.NextDouble() * (c_MaxFireworkSpeed - c_MinFireworkSpeed));
    }
   }
  }

  // Update the balloons
  void UpdateBalloons(float DeltaTime)
  {
   // For each balloon
   foreach (PartyObject Balloon in m_Balloons)
   {
    // Update position
    Vector2 NewPosition = Balloon.Position;
    // The balloon respawns once its centre passes half a sprite above the top, which means it is
    // fully off screen.
    NewPosition.Y -= DeltaTime * Balloon.Speed;

    // Did it go off the top of the screen?  Move it back to the bottom!
    if (NewPosition.Y < (-0.5f * Balloon.Sprite.GetSprite().SourceRectangle.Height))
    {
     // Reappear below the screen
     NewPosition = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, Manager.WindowSize.Y + 0.5f * Balloon.Sprite.GetSprite().SourceRectangle.Height);
     // The wobble phase is re-seeded from the new X so respawned balloons do not sway in step.
     Balloon.Timer = NewPosition.X;
    }

    // Record position
    Balloon.Sprite.Position = Balloon.Position = NewPosition;

    // Update timer and rotation
    Balloon.Timer += DeltaTime * c_BalloonWobbleSpeed;
    // Rotation sways by up to ±0.5 radians.
    Balloon.Sprite.Rotation = 0.5f * (float) Math.Sin(Balloon.Timer);
   }
  }

  // Update the streamers
  void UpdateStreamers(float DeltaTime)
  {
   // For each streamer
   foreach (PartyObject Streamer in m_Streamers)
   {
    // Update position
    Vector2 NewPosition = Streamer.Position;
    // The streamer respawns once it is fully below the screen.
    NewPosition.Y += DeltaTime * Streamer.Speed;

    // Did it go off the bottom of the screen?  Back to the top!
    if (NewPosition.Y > (Manager.WindowSize.Y + 0.5f * Streamer.Sprite.GetSprite().SourceRectangle.Height))
    {
     // Reappear above the screen
     NewPosition = new Vector2((float) Game.Rand.NextDouble() * Manager.WindowSize.X, (-0.5f * Streamer.Sprite.GetSprite().SourceRectangle.Height));
     Streamer.Timer = NewPosition.X;
    }

    // Record position
    Streamer.Sprite.Position = Streamer.Position = NewPosition;

    // Update timer and rotation
    Streamer.Timer += DeltaTime * c_BalloonWobbleSpeed;
    // Streamers sway by up to ±0.5 radians, the same as balloons.
    Streamer.Sprite.Rotation = 0.5f * (float) Math.Sin(Streamer.Timer);
   }
  }

  // Get button help for what the user can do at the screen
  public override void DrawButtonHelp()
  {
   if (CanContinue() == true)
    Manager.DrawButtonHelp(Buttons.A, "Continue", ScreenManager.ButtonHelpPos.BottomRight);
  }

  // Handle button press
  public override void ButtonPressed(Buttons Button)
  {
   base.ButtonPressed(Button);

   // Allow continuing
   if (Button == Buttons.A && CanContinue() == true)
    GoToPressStart();
  }

  // Determine if we can continue to the next game
  bool CanContinue()
  {
   // Continuing is allowed only after the credits have risen past the middle of the window. With a
   // 720 px window, that is 360 px of scrolling, about 7.2 s at 50 px/s. Before the credits stage,
   // the offset stays at the window height, so the button is ignored.
   return m_CreditsOffset.Y < 0.5f * Manager.WindowSize.Y;
  }

  // Redraw
  public override void Draw(Vector2 Offset)
  {
   // Decide what colours to draw things with
   switch (m_CurrentStage)
   {
    case Stages.FadeInCongrats:
     {
      // m_Timer runs from 0 to 1, so sin(0.5π·t) eases the alpha from 0 to 1. The fade-outs use 1
      // minus the same curve.
      float Alpha = (float) Math.Sin(m_Timer * 0.5f * Math.PI);
      m_Congratulations.DrawColour = new Color(1.0f, 1.0f, 1.0f, Alpha);
      break;
     }

    case Stages.ShowCongrats:
     {
      m_Congratulations.DrawColour = Color.White;
      break;
     }

    case Stages.FadeOutCongrats:
     {
      float Alpha = 1.0f - (float) Math.Sin(m_Timer * 0.5f * Math.PI);
      m_Congratulations.DrawColour = new Color(1.0f, 1.0f, 1.0f, Alpha);
      break;
     }

    case Stages.FadeInCompletedIn:
     {
      float Alpha = (float) Math.Sin(m_Timer * 0.5f * Math.PI);
      m_CompletedIn.DrawColour = new Color(1.0f, 1.0f, 1.0f, Alpha);
      break;
     }

    case Stages.ShowCompletedIn:
     {
      m_CompletedIn.DrawColour = Color.White;
      break;
     }

    case Stages.FadeOutCompletedIn:
     {
      float Alpha = 1.0f - (float) Math.Sin(m_Timer * 0.5f * Math.PI);
      m_CompletedIn.DrawColour = new Color(1.0f, 1.0f, 1.0f, Alpha);
      break;
     }

    case Stages.FadeInThanks:
     {
      float Alpha = (float) Math.Sin(m_Timer * 0.5f * Math.PI);
      m_Thanks.DrawColour = new Color(1.0f, 1.0f, 1.0f, Alpha);
      break;
     }

    case Stages.ShowThanks:
     {
      m_Thanks.DrawColour = Color.White;
      break;
     }

    case Stages.FadeOutThanks:
     {
      float Alpha = 1.0f - (float) Math.Sin(m_Timer * 0.5f * Math.PI);
      m_Thanks.DrawColour = new Color(1.0f, 1.0f, 1.0f, Alpha);
      break;
     }
   }

   // Offset moves the whole screen during slide transitions. The scissor follows it so the credits
   // stay clipped to the visible part.
   int SpriteXOffset = (int) (Offset.X);
   int SpriteYOffset = (int) (Offset.Y);

   Rectangle Scissor = new Rectangle(SpriteXOffset, SpriteYOffset, (int) (Manager.WindowSize.X) + SpriteXOffset, (int) (Manager.WindowSize.Y) + SpriteYOffset);

   // Trim scissor area
   Scissor.X = ((Scissor.X > 0) ? Scissor.X : 0);
   Scissor.X = ((Scissor.X <= (int) (Manager.WindowSize.X)) ? Scissor.X : (int) (Manager.WindowSize.X));

   Scissor.Y = ((Scissor.Y > 0) ? Scissor.Y : 0);
   Scissor.Y = ((Scissor.Y <= (int) (Manager.WindowSize.X)) ? Scissor.Y : (int) (Manager.WindowSize.X));

   int Width = Scissor.X + Scissor.Width;
   Width = ((Width > 0) ? Width : 0);
   Width = ((Width <= (int) (Manager.WindowSize.X)) ? Width : (int) (Manager.WindowSize.X));
   Scissor.Width = (Width - Scissor.X);

   int Height = Scissor.Y + Scissor.Height;
   Height = ((Height > 0) ? Height : 0);
   Height = ((Height <= (int) (Manager.WindowSize.Y)) ? Height : (int) (Manager.WindowSize.Y));
   Scissor.Height = (Height - Scissor.Y);

   // If the clipped area is empty, nothing from this screen is drawn.
   if (Scissor.Width > 0 && Scissor.Height > 0)
   {
    // Restart spritebatch with scissoring
    Manager.SpriteBatch.End();
    // The batch is restarted because a rasteriser state with scissor testing can only be applied
    // at Begin.
    Manager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, m_ScissorState);
    Manager.SpriteBatch.GraphicsDevice.ScissorRectangle = Scissor;

    // Draw widgets
    base.Draw(Offset);

    // Draw the particles
    m_Particles.Draw(Manager.SpriteBatch);

    // Credits state
    if (m_CurrentStage == Stages.DisplayStatsAndCredits)
     m_Credits.Draw(m_CreditsOffset);

    // Restart
    Manager.SpriteBatch.End();
    // The batch is reopened with the plain settings so whatever draws after this screen is not
    // clipped.
    Manager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
   }
  }

  // Go to press start
  void GoToPressStart()
  {
   // Start a new game
   Game MainGame = Manager.Game as Game;
   // The new game is started before the screen change so the intro screen sees the fresh state.
   MainGame.StartNewGame(true);
   Manager.SetScreen(ScreenManager.Menus.IntroScreen);

   // Show the begin animation
   Manager.SetTransition(new BubbleTransition(this, Manager.CurrentScreen, Manager));

   // Stop the win music
   m_WinMusicInstance.Stop();
   // The instance is disposed because Activate creates a new one on each visit.
   m_WinMusicInstance.Dispose();
   m_WinMusicInstance = null;
  }

  // Setup the credits screen
  void SetupCredits()
  {
   // Builds the credits column once. The stat lines are stacked now. The fish images and the
   // credits after them are positioned in SetupFishInfo, once the stats are known.
   ISpriteStore SpriteStore = Manager.Game.Services.GetService(typeof(ISpriteStore)) as ISpriteStore;

   // Limits
   float XPos = Manager.WindowSize.X * 0.5f;
   float FishSeparator = 48.0f;
   float TextSeparator = 16.0f;

   // Colours
   Color TitleColours = new Color(104, 19, 169, 255);
   Color TopicColours = new Color(255, 228, 156, 255);
   // Logo
   Sprite LogoSprite = SpriteStore.GetSprite("Title Small");
   SpriteWidget Logo = new SpriteWidget(Manager.SpriteBatch, LogoSprite);
   Logo.Position = new Vector2(XPos, 0.5f * LogoSprite.SourceRectangle.Height);
   m_Credits.Widgets.Add(Logo);

   // Create day count
   m_NumDaysPlayed = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   // A single space gives each empty stat line a line of height, so the next line, placed from the
   // area's bottom, leaves room for it.
   m_NumDaysPlayed.Append(" ");
   // Each line is placed below the current bottom of the credit area, so the order of these blocks
   // sets the order on screen.
   m_NumDaysPlayed.Position = new Vector2(XPos, m_Credits.CalculateWidgetArea().Max.Y + FishSeparator);
   m_NumDaysPlayed.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(m_NumDaysPlayed);

   // Create total bought count
   m_TotalNumFishBought = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_TotalNumFishBought.Append(" ");
   m_TotalNumFishBought.Position = new Vector2(XPos, m_Credits.CalculateWidgetArea().Max.Y + TextSeparator);
   m_TotalNumFishBought.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(m_TotalNumFishBought);

   // Create total sold count
   m_TotalNumFishSold = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_TotalNumFishSold.Append(" ");
   m_TotalNumFishSold.Position = new Vector2(XPos, m_Credits.CalculateWidgetArea().Max.Y + TextSeparator);
   m_TotalNumFishSold.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(m_TotalNumFishSold);

   // Create total bred count
   m_TotalNumFishBred = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_TotalNumFishBred.Append(" ");
   m_TotalNumFishBred.Position = new Vector2(XPos, m_Credits.CalculateWidgetArea().Max.Y + TextSeparator);
   m_TotalNumFishBred.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(m_TotalNumFishBred);

   // Setup the final net worth
   m_EndingNetWorth = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_EndingNetWorth.Append(" ");
   m_EndingNetWorth.Position = new Vector2(XPos, m_Credits.CalculateWidgetArea().Max.Y + TextSeparator);
   m_EndingNetWorth.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(m_EndingNetWorth);

   // Setup the highest net worth
   m_HighestNetWorth = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_HighestNetWorth.Append(" ");
   m_HighestNetWorth.Position = new Vector2(XPos, m_Credits.CalculateWidgetArea().Max.Y + TextSeparator);
   m_HighestNetWorth.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(m_HighestNetWorth);

   // Setup the most fish bred
   m_MostFishBred = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   m_MostFishBred.Append(" ");
   m_MostFishBred.Position = new Vector2(XPos, m_Credits.CalculateWidgetArea().Max.Y + TextSeparator);
   m_MostFishBred.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(m_MostFishBred);

   // Setup the bought fish
   m_MostBought = new FishInfo();
   m_MostBought.FishSprite = new SpriteWidget(Manager.SpriteBatch);
   m_Credits.Widgets.Add(m_MostBought.FishSprite);

   m_MostBought.StatInfo = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
   m_MostBought.StatInfo.TextAlignment = TextDisplay.TextPosition.Centre;
   // These are placeholders. SetupFishInfo sets the real positions each time the screen activates.
   m_MostBought.StatInfo.Position = new Vector2(XPos);
   m_Credits.Widgets.Add(m_MostBought.StatInfo);

   // Setup the sold fish
   m_MostSold = new FishInfo();
   m_MostSold.FishSprite = new SpriteWidget(Manager.SpriteBatch);
   m_Credits.Widgets.Add(m_MostSold.FishSprite);

   m_MostSold.StatInfo = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
   m_MostSold.StatInfo.TextAlignment = TextDisplay.TextPosition.Centre;
   m_MostSold.StatInfo.Position = new Vector2(XPos);
   m_Credits.Widgets.Add(m_MostSold.StatInfo);

   // Setup the bred fish
   m_MostBred = new FishInfo();
   m_MostBred.FishSprite = new SpriteWidget(Manager.SpriteBatch);
   m_Credits.Widgets.Add(m_MostBred.FishSprite);

   m_MostBred.StatInfo = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
   m_MostBred.StatInfo.TextAlignment = TextDisplay.TextPosition.Centre;
   m_MostBred.StatInfo.Position = new Vector2(XPos);
   m_Credits.Widgets.Add(m_MostBred.StatInfo);

   // Credits section
   TextDisplay CreditsHeader = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   CreditsHeader.Append("Credits");
   CreditsHeader.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   CreditsHeader.DrawColour = TitleColours;
   m_Credits.Widgets.Add(CreditsHeader);
   // Entries from here on are stacked by SetupCreditPositions below the fish images, using their
   // separators. Their order in m_CreditPositions is their order on screen.
   m_CreditPositions.Add(new CreditPositionInfo(CreditsHeader, FishSeparator));

   // Programming / Art
   TextDisplay Programming = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   Programming.Append("Programming / Art");
   Programming.DrawColour = TopicColours;
   Programming.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(Programming);
   m_CreditPositions.Add(new CreditPositionInfo(Programming, FishSeparator));

   // Game and engine programming
   TextDisplay ProgrammerName = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   ProgrammerName.Append("Sam Taylor");
   ProgrammerName.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(ProgrammerName);
   m_CreditPositions.Add(new CreditPositionInfo(ProgrammerName, TextSeparator));

   // Design / testing
   TextDisplay Design = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   Design.Append("Design / Testing");
   Design.DrawColour = TopicColours;
   Design.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(Design);
   m_CreditPositions.Add(new CreditPositionInfo(Design, FishSeparator));

   // Various game designing and testing
   TextDisplay DesignerName = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   DesignerName.Append("Jordan Blake");
   DesignerName.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(DesignerName);
   m_CreditPositions.Add(new CreditPositionInfo(DesignerName, TextSeparator));

   // Copyright info
   TextDisplay Copyright = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   Copyright.Append("Copyright 2009 CalvaRix. All Rights Reserved.");
   Copyright.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(Copyright);
   m_CreditPositions.Add(new CreditPositionInfo(Copyright, FishSeparator));

   // Web address
   TextDisplay Web = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
   Web.Append("www.calvarix.example");
   Web.TextAlignment = TextDisplay.TextPosition.TopMiddle;
   m_Credits.Widgets.Add(Web);
   m_CreditPositions.Add(new CreditPositionInfo(Web, TextSeparator));
  }
 }
}
