// Stand-in for the OpenNETCF libraries of the phone's .NET platform (no package of them is
// served here): only the members the program calls, handed on to the desktop framework.
using System;
using System.IO;

namespace OpenNETCF.WindowsCE
{
    /// <summary>
    /// Raises Tick every Interval on a worker thread, as the phone's timer does.
    /// </summary>
    public class LargeIntervalTimer
    {
        private System.Threading.Timer m_timer;
        private TimeSpan m_interval = TimeSpan.FromMinutes(1);
        private bool m_bOneShot;

        public event EventHandler Tick;

        public TimeSpan Interval
        {
            get { return m_interval; }
            set { m_interval = value; }
        }

        public bool OneShot
        {
            get { return m_bOneShot; }
            set { m_bOneShot = value; }
        }

        public bool Enabled
        {
            get { return m_timer != null; }
            set
            {
                if (m_timer != null)
                {
                    m_timer.Dispose();
                    m_timer = null;
                }
                if (value)
                {
                    m_timer = new System.Threading.Timer(OnTimer, null, m_interval, m_bOneShot ? System.Threading.Timeout.InfiniteTimeSpan : m_interval);
                }
            }
        }

        private void OnTimer(object state)
        {
            if (m_bOneShot)
            {
                Enabled = false;
            }
            EventHandler tick = Tick;
            if (tick != null)
            {
                tick(this, EventArgs.Empty);
            }
        }
    }
}

namespace OpenNETCF.Media.WaveAudio
{
    /// <summary>
    /// Plays a wave stream through System.Media.SoundPlayer.
    /// </summary>
    public class Player : IDisposable
    {
        private bool m_bAutoClose;
        private System.Media.SoundPlayer m_player;

        public bool AutoCloseStreamAfterPlaying
        {
            get { return m_bAutoClose; }
            set { m_bAutoClose = value; }
        }

        public void Play(Stream stream)
        {
            // Mono's player spins for ever on a machine without a sound device.
            if (!Directory.Exists("/dev/snd"))
            {
                stream.Close();
                return;
            }
            m_player = new System.Media.SoundPlayer(stream);
            // Load reads the whole stream, so it may be closed before the sound has played.
            m_player.Load();
            if (m_bAutoClose)
            {
                stream.Close();
            }
            m_player.Play();
        }

        public void Dispose()
        {
            if (m_player != null)
            {
                m_player.Dispose();
            }
        }
    }
}
