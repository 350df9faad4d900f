/*
 * Plays a notification sound chosen by an enum value. The enum's only member, NewMsg, looks for
 * NewMsg.wav beside the running assembly and hands an open read-only stream to a WaveAudio Player.
 * A missing file plays nothing, and any exception on the way is swallowed, so callers get neither
 * a sound nor an error.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using OpenNETCF.Media.WaveAudio;

namespace GPSTracer
{
    public class SoundMgr
    {
        public SoundMgr()
        {
        }
        public enum Sounds : int
        {
            NewMsg
        }
        /// <summary>
        /// Bit flags meant to be OR-ed together. SND_ALIAS_ID (0x110000) already contains the
        /// SND_ALIAS bit (0x10000).
        /// </summary>
        private enum Flags : uint
        {
            SND_SYNC = 0x000,
            SND_ASYNC = 0x001,
            SND_NODEFAULT = 0x002,
            SND_MEMORY = 0x004,
            SND_LOOP = 0x008,
            SND_NOSTOP = 0x010,
            SND_NOWAIT = 0x2000,
            SND_ALIAS = 0x10000,
            SND_ALIAS_ID = 0x110000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }

        [DllImport("CoreDll.DLL", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern bool MobilePlaySound(string szSound, IntPtr hMod, uint flags);


        public static void PlaySound(SoundMgr.Sounds sound)
        {
            // Covers path lookup, file open and the start of playback; an exception from any of
            // them is swallowed.
            try
            {
                // Location gives the assembly's own path, and its directory is taken as the
                // folder holding the sounds.
                string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                switch (sound)
                {
                    case SoundMgr.Sounds.NewMsg:
                        string file = System.IO.Path.Combine(path, "NewMsg.wav");

                        if (System.IO.File.Exists(file))
                        {
                            // The player is not disposed here, which would cut playback short.
                            // AutoCloseStreamAfterPlaying hands ownership of the FileStream to the
                            // player.
                            Player p = new Player();
                            p.AutoCloseStreamAfterPlaying = true;
                            p.Play(new System.IO.FileStream(file, FileMode.Open, FileAccess.Read));
                        }
                        break;
                }
            }
            catch
            {
            }
        }
    }
}
