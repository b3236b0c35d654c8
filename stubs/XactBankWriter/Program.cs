// Stand-in for Microsoft's XACT tool, which does not run here: this program replaces it and writes
// silent placeholder audio banks for the game's cues, each cue playing one short silent PCM wave.
// The layout is the one MonoGame 3.8.3's XACT readers (AudioEngine, WaveBank, SoundBank) accept;
// fields those readers skip are written as zero.
// Usage: dotnet XactBankWriter.dll <outputFolder>
using System;
using System.IO;
using System.Text;

namespace XactBankWriter
{
    internal static class Program
    {
        // Categories of the global settings, by index; a sound names its category by index.
        private static readonly string[] Categories = { "Default", "Music" };

        private const string SoundWaveBank = "Sound Wave Bank";
        private const string MusicWaveBank = "Music Wave Bank";

        // Wave banks the sound bank knows, by index; a play wave event names its bank by index.
        private static readonly string[] WaveBanks = { SoundWaveBank, MusicWaveBank };

        // Waves of each wave bank in track order; a wave is named after the cue that plays it.
        private static readonly string[] SoundWaves =
            { "MenuMove", "MenuSelect", "MenuBack", "Shuffle", "MoveTile", "SolvedPuzzle",
              "MenuMusic", "GameMusic", "CreditMusic" };
        private static readonly string[] MusicWaves = { "MenuMusic", "GameMusic", "CreditMusic" };

        // The cues: name, category, the wave bank it plays from, and whether it loops forever.
        // The music cues play from the Sound Wave Bank, which holds the music waves too: the game
        // opens the Music Wave Bank as a streaming bank, and MonoGame 3.8.3 DesktopGL throws
        // NotImplementedException ("XACT streaming is not implemented on this platform") when a
        // cue plays from a streaming bank. The Music Wave Bank is still written, so that it loads.
        private static readonly (string Name, string Category, string WaveBank, bool Loops)[] Cues =
        {
            ("MenuMove", "Default", SoundWaveBank, false),
            ("MenuSelect", "Default", SoundWaveBank, false),
            ("MenuBack", "Default", SoundWaveBank, false),
            ("Shuffle", "Default", SoundWaveBank, false),
            ("MoveTile", "Default", SoundWaveBank, false),
            ("SolvedPuzzle", "Default", SoundWaveBank, false),
            ("MenuMusic", "Music", SoundWaveBank, true),
            ("GameMusic", "Music", SoundWaveBank, true),
            ("CreditMusic", "Music", SoundWaveBank, true)
        };

        // Every wave: silent 16-bit mono PCM at 22050 Hz, a tenth of a second long.
        private const int SampleRate = 22050;
        private const int SampleCount = 2205;
        private const int BlockAlign = 2;

        // The wave format packed as a wave bank stores it: codec in bits 0-1 (0 is PCM), channels
        // in bits 2-4, sample rate in bits 5-22, block alignment in bits 23-30, bit 31 for 16 bits.
        private const uint PcmFormat = (1u << 2) | ((uint)SampleRate << 5) | ((uint)BlockAlign << 23) | (1u << 31);

        // XACT's volume byte for 0 dB, that is full volume.
        private const byte ZeroDecibels = 0xB4;

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: dotnet XactBankWriter.dll <outputFolder>");
                return 1;
            }

            string folder = args[0];
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "PictureSlider.xgs"), WriteGlobalSettings());
            File.WriteAllBytes(Path.Combine(folder, "Sound Wave Bank.xwb"), WriteWaveBank(SoundWaveBank, SoundWaves, false));
            File.WriteAllBytes(Path.Combine(folder, "Music Wave Bank.xwb"), WriteWaveBank(MusicWaveBank, MusicWaves, true));
            File.WriteAllBytes(Path.Combine(folder, "Sound Bank.xsb"), WriteSoundBank());
            Console.WriteLine("XactBankWriter: wrote silent audio banks to " + folder);
            return 0;
        }

        // Global settings (.xgs): a 77-byte header, the categories, then their names. There are
        // no variables, RPC curves or DSP presets. Each file's header is written last, at 0.
        private static byte[] WriteGlobalSettings()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);

            // Categories, 10 bytes each.
            stream.Position = 77;
            uint categoriesOffset = (uint)stream.Position;
            foreach (string name in Categories)
            {
                writer.Write((byte)0xFF);         // maximum instances: no limit
                writer.Write(new byte[7]);        // fade in, fade out (ms, 2 bytes each), instance flags, unknown (2)
                writer.Write(ZeroDecibels);       // volume
                writer.Write((byte)(name == "Music" ? 0x03 : 0x02)); // public; Music is background music too
            }

            // Category names, each ending in a zero byte.
            uint namesOffset = (uint)stream.Position;
            foreach (string name in Categories)
            {
                writer.Write(Encoding.UTF8.GetBytes(name + "\0"));
            }
            uint endOffset = (uint)stream.Position;

            // Header: magic, versions, counts, then the offsets of the parts.
            stream.Position = 0;
            writer.Write(Encoding.ASCII.GetBytes("XGSF"));
            writer.Write((ushort)0);              // tool version
            writer.Write((ushort)42);             // format version
            writer.Write(new byte[10]);           // checksum (MonoGame does not check it), last modified time
            writer.Write((byte)1);                // platform
            writer.Write((ushort)Categories.Length);
            writer.Write(new byte[12]);           // variables, 2 unknowns, RPC curves, DSP presets, DSP parameters
            writer.Write(categoriesOffset);
            writer.Write(endOffset);              // variables (none)
            writer.Write(new byte[16]);           // unknown, category name index, unknown, variable name index
            writer.Write(namesOffset);            // category names
            writer.Write(endOffset);              // variable names (none)
            writer.Write(new byte[12]);           // RPC curves, DSP presets, DSP parameters: none
            return Finish(stream, 77);
        }

        // Wave bank (.xwb): a 52-byte header with five segments (offset and length each), then
        // segment 0, the bank data; segment 1, the entry metadata; segments 2 and 3, seek tables
        // and entry names, both empty; and segment 4, the wave data.
        private static byte[] WriteWaveBank(string bankName, string[] waves, bool streaming)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            int alignment = streaming ? 2048 : 4;  // streaming banks keep waves on DVD sectors
            int waveLength = SampleCount * BlockAlign;
            int alignedWaveLength = RoundUp(waveLength, alignment);

            // Segment 0, bank data.
            stream.Position = 52;
            int bankDataOffset = (int)stream.Position;
            writer.Write(streaming ? 1 : 0);       // flags: bank type, 0 in memory, 1 streaming
            writer.Write(waves.Length);
            writer.Write(FixedString(bankName, 64));
            writer.Write(24);                      // size of an entry's metadata
            writer.Write(64);                      // size of an entry name (no names are written)
            writer.Write(alignment);
            writer.Write(new byte[12]);            // compact format (not compact), build time
            int bankDataLength = (int)stream.Position - bankDataOffset;

            // Segment 1, entry metadata: 24 bytes a wave.
            int metadataOffset = (int)stream.Position;
            for (int i = 0; i < waves.Length; i++)
            {
                writer.Write(SampleCount << 4);        // duration in samples, above 4 flag bits
                writer.Write(PcmFormat);
                writer.Write(i * alignedWaveLength);   // offset within the wave data
                writer.Write(waveLength);
                writer.Write(new byte[8]);             // loop region start and length: none
            }
            int emptyOffset = (int)stream.Position;

            // Segment 4, wave data: silent samples, every wave starting on the alignment.
            int waveDataOffset = RoundUp(emptyOffset, alignment);
            int waveDataLength = waves.Length * alignedWaveLength;
            writer.Write(new byte[waveDataOffset - emptyOffset + waveDataLength]);

            // Header: magic, content and header versions, the five segments.
            stream.Position = 0;
            writer.Write(Encoding.ASCII.GetBytes("WBND"));
            writer.Write(46);
            writer.Write(44);
            foreach (int value in new[] { bankDataOffset, bankDataLength, metadataOffset, emptyOffset - metadataOffset,
                                          emptyOffset, 0, emptyOffset, 0, waveDataOffset, waveDataLength })
            {
                writer.Write(value);
            }
            return Finish(stream, 52);
        }

        // Sound bank (.xsb): a 138-byte header, the wave bank names, the cue names, one sound a
        // cue, then the simple cue table that points every cue at its sound.
        private static byte[] WriteSoundBank()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);

            // Wave bank names, 64 bytes each.
            stream.Position = 138;
            uint waveBankNamesOffset = (uint)stream.Position;
            foreach (string bank in WaveBanks)
            {
                writer.Write(FixedString(bank, 64));
            }

            // Cue names, each ending in a zero byte, in cue order.
            uint cueNamesOffset = (uint)stream.Position;
            foreach (var cue in Cues)
            {
                writer.Write(Encoding.UTF8.GetBytes(cue.Name + "\0"));
            }
            int cueNamesLength = (int)(stream.Position - cueNamesOffset);

            // Sounds: each has one clip, whose event list follows it and holds one play wave event.
            uint soundsOffset = (uint)stream.Position;
            var soundOffsets = new uint[Cues.Length];
            for (int i = 0; i < Cues.Length; i++)
            {
                var cue = Cues[i];
                string[] bankWaves = cue.WaveBank == SoundWaveBank ? SoundWaves : MusicWaves;
                soundOffsets[i] = (uint)stream.Position;
                writer.Write((byte)0x01);             // flags: made of clips; no RPC, no DSP
                writer.Write((ushort)Array.IndexOf(Categories, cue.Category));
                writer.Write(ZeroDecibels);           // volume
                writer.Write(new byte[5]);            // pitch, priority, unknown
                writer.Write((byte)1);                // clips

                // The clip: volume, offset of the event list (after the clip's last 8 bytes), and
                // its filter's flags and frequency, with the filter off.
                writer.Write(ZeroDecibels);
                writer.Write((uint)stream.Position + 8);
                writer.Write(new byte[4]);

                // The event list.
                writer.Write((byte)1);                // events
                writer.Write(1u);                     // type in bits 0-4 (1, play wave), time 0 in bits 5-20
                writer.Write(new byte[4]);            // random time offset, unknown, event flags
                writer.Write((ushort)Array.IndexOf(bankWaves, cue.Name)); // track
                writer.Write((byte)Array.IndexOf(WaveBanks, cue.WaveBank));
                writer.Write((byte)(cue.Loops ? 255 : 0)); // loop count; 255 loops forever
                writer.Write(new byte[4]);            // pan angle and arc
            }

            // Simple cues, 5 bytes each: flags and the offset of the cue's sound.
            uint simpleCuesOffset = (uint)stream.Position;
            foreach (uint soundOffset in soundOffsets)
            {
                writer.Write((byte)0);
                writer.Write(soundOffset);
            }

            // Header: magic, versions, counts, the offsets of the parts, the bank's name.
            stream.Position = 0;
            writer.Write(Encoding.ASCII.GetBytes("SDBK"));
            writer.Write((ushort)0);                  // tool version
            writer.Write((ushort)43);                 // format version
            writer.Write(new byte[10]);               // checksum (MonoGame does not check it), last modified time
            writer.Write((byte)1);                    // platform
            writer.Write((ushort)Cues.Length);        // simple cues
            writer.Write(new byte[4]);                // complex cues (none), unknown
            writer.Write((ushort)Cues.Length);        // all cues
            writer.Write((byte)WaveBanks.Length);
            writer.Write((ushort)Cues.Length);        // sounds
            writer.Write((ushort)cueNamesLength);
            writer.Write((ushort)0);                  // unknown
            writer.Write(simpleCuesOffset);
            writer.Write(0u);                         // complex cues (none)
            writer.Write(cueNamesOffset);
            writer.Write(new byte[12]);               // unknown, variation tables (none), unknown
            writer.Write(waveBankNamesOffset);
            writer.Write(new byte[8]);                // cue name hash table and values (none)
            writer.Write(soundsOffset);
            writer.Write(FixedString("Sound Bank", 64));
            return Finish(stream, 138);
        }

        // Text in UTF-8, padded with zero bytes to a fixed size.
        private static byte[] FixedString(string text, int size)
        {
            var bytes = new byte[size];
            Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 0);
            return bytes;
        }

        private static int RoundUp(int value, int alignment)
        {
            return (value + alignment - 1) / alignment * alignment;
        }

        // Checks the header just written has the size its reader expects, and returns the file.
        private static byte[] Finish(MemoryStream stream, int headerSize)
        {
            if (stream.Position != headerSize)
            {
                throw new InvalidOperationException("Header is " + stream.Position + " bytes, not " + headerSize);
            }
            return stream.ToArray();
        }
    }
}
