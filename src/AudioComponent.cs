/*
 * Loads a fixed table of sound effects and plays them as SoundEffectInstance objects, optionally
 * placed in 3D relative to a listener, and plays music cues from a sound bank. Each effect started
 * through PlayCue is kept in a capped list. Update, run each frame, disposes and drops instances
 * that have stopped and re-applies 3D settings for positioned ones. Update and both PlayCue
 * overloads lock on the component, so that list only changes under one lock. Initialize must run
 * before any PlayCue, since it fills the effect table that PlayCue indexes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Galactic_Aquarium
{
  public class AudioComponent : GameComponent
  {
    /// <summary>
    /// One started effect and how Update should place it: UpdatePosition false means no 3D
    /// positioning, and StaticPosition picks the fixed Position over calling GetPosition.
    /// </summary>
    public struct PlayingAudioCue
    {
      public delegate Vector2 GetPositionDelegate();

      public SoundEffectInstance PlayingCue;
      public bool UpdatePosition;
      public bool StaticPosition;
      public Vector2 Position;
      public GetPositionDelegate GetPosition;
    };

    /// <summary>
    /// Cap on tracked instances; each PlayCue evicts the oldest one when the list already holds
    /// this many.
    /// </summary>
    private const int c_MaxPlayingSFX = 100;

    /// <summary>
    /// Values index mLoadedSFX directly, so their order must match the order of loads in LoadSFX;
    /// MaxSFX is the count, 10, and is not a playable effect.
    /// </summary>
    public enum SFX
    {
      ChangePage,
      ChangeMenuOption,
      SelectMenuOption,
      MenuClick,
      Popup,
      BredNewFish,
      CantAfford,
      Cash,
      Bubble,
      FireworkExplosion,

      MaxSFX
    };

    AudioEngine m_AudioEngine;
    WaveBank m_MusicWaveBank;
    SoundBank m_MusicSoundBank;
    Cue m_CurrentMusic;

    AudioListener mAudioListener = new AudioListener();
    /// <summary>
    /// Update reuses this one emitter for every positioned cue, because Apply3D reads its values at
    /// the moment of the call; the positioned PlayCue uses the separate emitter below.
    /// </summary>
    AudioEmitter mUpdateEmitter = new AudioEmitter();
    AudioEmitter mPlayCueEmitter = new AudioEmitter();

    List<SoundEffect> mLoadedSFX = new List<SoundEffect>((int)SFX.MaxSFX);
    List<PlayingAudioCue> mPlayingSFX = new List<PlayingAudioCue>();
    float mSFXVolume = 1.0f;

    private void LoadSFX()
    {
      // Loaded in enum order, so index 0 is ChangePage and index 9 is FireworkExplosion.
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/Whish-Public_D-75 fixed2"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/cool_bub-ContributorA-2009"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/Water_Dr-Public_D-194"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/Pop_26-ContributorB-7954"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/BubblePo-ContributorC-8"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/trumpets"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/synth_ba-ContributorD-2285"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/till"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/bubble"));
      mLoadedSFX.Add(Game.Content.Load<SoundEffect>("Sounds/firework-explosion-1"));
    }

    internal Vector2 Position
    {
      set
      {
        // The listener sits at z = 6 above the plane where emitters are put at z = 0, facing -Z
        // toward them as set in the constructor.
        mAudioListener.Position = new Vector3(value, 6.0f);
      }
    }
    public float SFXVolume
    {
      get
      {
        return mSFXVolume;
      }
      set
      {
        // Affects only effects started later, since PlayCue copies the volume onto each instance
        // when it creates it.
        mSFXVolume = value;
      }
    }
    public AudioComponent(Game game)
      : base(game)
    {
      mAudioListener.Forward = new Vector3(0, 0, -1);
      mAudioListener.Up = new Vector3(0, 1, 0);
    }
    
    public override void Initialize()
    {
      LoadSFX();

      //audio engine is either automatically updated by component or
      //not in pc debug due to not being instantiated
      if (m_AudioEngine != null)
      {
        m_AudioEngine.Update();
      }

      base.Initialize();
    }
    /// <summary>
    /// Used as a RemoveAll predicate, and it disposes stopped instances as a side effect, so an
    /// entry removed this way must not be used again.
    /// </summary>
    private static bool IsCueDead(PlayingAudioCue Cue)
    {
      if (Cue.PlayingCue.State == SoundState.Stopped)
      {
        Cue.PlayingCue.Dispose();
        return true;
      }

      return false;
    }
    static System.Predicate<PlayingAudioCue> IsCueDeadDelegate = IsCueDead;

    public override void Update(GameTime gameTime)
    {
      lock (this)
      {
        //audio engine is either automatically updated by component or
        //not in pc debug due to not being instantiated
        if (m_AudioEngine != null)
        {
          m_AudioEngine.Update();
        }

        base.Update(gameTime);

        mUpdateEmitter.Forward = new Vector3(0, 0, 1);
        mUpdateEmitter.Up = new Vector3(0, 1, 0);

        //remove sounds that aren't playing anymore
        mPlayingSFX.RemoveAll(IsCueDeadDelegate);

        // Cue is a struct copy, but PlayingCue is a reference, so Apply3D acts on the real playing
        // instance.
        foreach (PlayingAudioCue Cue in mPlayingSFX)
        {
          if (Cue.UpdatePosition)
          {
            if (Cue.StaticPosition)
            {
              mUpdateEmitter.Position = new Vector3(Cue.Position, 0);
            }
            else
            {
              if (Cue.GetPosition != null)
              {
                mUpdateEmitter.Position = new Vector3(Cue.GetPosition(), 0);
              }
              else
              {
                // A moving cue with no position source keeps whatever 3D settings it last had.
                continue;
              }
            }
            Cue.PlayingCue.Apply3D(mAudioListener, mUpdateEmitter);
          }
        }      
      }
    }
    public void PlayCue(SFX SFXType)
    {
      lock (this)
      {
        // Evicts the oldest entry: RemoveAll keeps insertion order, so index 0 is the earliest one
        // still tracked. With 100 tracked, the first is disposed and the new one brings the count
        // back to 100.
        if (mPlayingSFX.Count == c_MaxPlayingSFX)
        {
          mPlayingSFX[0].PlayingCue.Dispose();
          mPlayingSFX.RemoveAt(0);
        }

        PlayingAudioCue NewCue = new PlayingAudioCue();
        NewCue.UpdatePosition = false;
        NewCue.PlayingCue = mLoadedSFX[(int)SFXType].CreateInstance();
        NewCue.PlayingCue.Volume = mSFXVolume;
        NewCue.PlayingCue.Play();

        mPlayingSFX.Add(NewCue);
      }
    }
    public void PlayCue(SFX SFXType, Vector2 Position)
    {
      lock (this)
      {
        //update emitter pos
        mPlayCueEmitter.Forward = new Vector3(0, 0, 1);
        mPlayCueEmitter.Position = new Vector3(Position, 0);
        mPlayCueEmitter.Up = new Vector3(0, 1, 0);

        if (mPlayingSFX.Count == c_MaxPlayingSFX)
        {
          mPlayingSFX[0].PlayingCue.Dispose();
          mPlayingSFX.RemoveAt(0);
        }

        PlayingAudioCue NewCue = new PlayingAudioCue();
        // A fixed point, but Update still re-applies it each frame, so the sound follows later
        // listener moves.
        NewCue.UpdatePosition = true;
        NewCue.StaticPosition = true;
        NewCue.Position = Position;

        NewCue.PlayingCue = mLoadedSFX[(int)SFXType].CreateInstance();
        NewCue.PlayingCue.Volume = mSFXVolume;
        // Apply3D runs before Play, so the very first output already comes from the right place.
        NewCue.PlayingCue.Apply3D(mAudioListener, mPlayCueEmitter);
        NewCue.PlayingCue.Play();

        mPlayingSFX.Add(NewCue);
      }
    }
    
    public void SFXVolChanged(float Volume)
    {
      m_AudioEngine.GetCategory("Default").SetVolume(Volume);
    }
    public void MusicVolChanged(float Volume)
    {
      m_AudioEngine.GetCategory("Music").SetVolume(Volume);
    }
    public void PlayMusic(string Name)
    {
      // Stops the previous cue at once, with no fade, before fetching and playing the named one.
      if (m_CurrentMusic != null)
      {
        m_CurrentMusic.Stop(AudioStopOptions.Immediate);
      }

      m_CurrentMusic = m_MusicSoundBank.GetCue(Name);
      m_CurrentMusic.Play();
    }

    public void PlayGameMusic()
    {
      System.Random Rand = new System.Random();
      // Next(3) gives 0, 1 or 2, and each maps to one of three music cues.
      int Pick = Rand.Next(3);

      switch (Pick)
      {
        case 0:
          PlayMusic("Music 01");
          break;

        case 1:
          PlayMusic("Music 02");
          break;

        case 2:
          PlayMusic("Music 03");
          break;
      }
    }
  }
}
