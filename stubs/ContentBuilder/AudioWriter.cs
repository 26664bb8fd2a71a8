// Part of the content builder that stands in for the XNA content pipeline (see Program.cs).
using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Writes silent sounds: a SoundEffect as MonoGame's SoundEffectReader reads it (a PCM WAVEFORMATEX header,
    /// the samples, loop start and length, duration), and a Song as SongReader reads it (the path of its
    /// .ogg beside the .xnb, then its duration as an Int32 object).
    /// </summary>
    static class AudioWriter
    {
        private const int c_SampleRate = 22050;
        private const int c_Samples = c_SampleRate / 10;

        public static void WriteSoundEffect(string FileName)
        {
            Xnb.Write(FileName, new string[] { "Microsoft.Xna.Framework.Content.SoundEffectReader" }, Writer =>
            {
                Writer.Write(18);
                Writer.Write((short)1);
                Writer.Write((short)1);
                Writer.Write(c_SampleRate);
                Writer.Write(c_SampleRate * 2);
                Writer.Write((short)2);
                Writer.Write((short)16);
                Writer.Write((short)0);
                Writer.Write(c_Samples * 2);
                Writer.Write(new byte[c_Samples * 2]);
                Writer.Write(0);
                Writer.Write(c_Samples);
                Writer.Write(c_Samples * 1000 / c_SampleRate);
            });
        }

        public static void WriteSong(string FileName, string SilentOgg)
        {
            string OggFile = Path.ChangeExtension(FileName, ".ogg");
            File.Copy(SilentOgg, OggFile, true);
            Xnb.Write(FileName, new string[] { "Microsoft.Xna.Framework.Content.SongReader", Xnb.c_Int32Reader }, Writer =>
            {
                Writer.Write(Path.GetFileName(OggFile));
                Writer.Write7BitEncodedInt(2);
                // The duration is always 1000 ms here, whatever the copied .ogg lasts. The XNA
                // pipeline writes the song's real length.
                Writer.Write(1000);
            });
        }
    }
}
