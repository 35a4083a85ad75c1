using System;
using System.Collections.Generic;
using System.IO;
using System.Media;

namespace Trite.Games.GlobalGameJam2016
{
    /// <summary>
    /// WAV files by path, each loaded once; the music loops until other music replaces it.
    /// </summary>
    public static class Sounds
    {
        // Mono's SoundPlayer keeps a thread busy for good when there is no sound device to play on,
        // so on Linux without one the game stays silent.
        private static readonly bool _silent = Environment.OSVersion.Platform == PlatformID.Unix && !Directory.Exists("/dev/snd");

        private static readonly Dictionary<string, SoundPlayer> _players = new Dictionary<string, SoundPlayer>();
        private static SoundPlayer _music;

        public static void Load(string path)
        {
            if (!_players.ContainsKey(path))
            {
                SoundPlayer player = new SoundPlayer(path);
                player.Load();
                _players[path] = player;
            }
        }

        public static void Play(string path)
        {
            Load(path);
            if (!_silent)
            {
                _players[path].Play();
            }
        }

        public static void PlayMusic(string path)
        {
            _music?.Stop();
            Load(path);
            _music = _players[path];
            if (!_silent)
            {
                _music.PlayLooping();
            }
        }
    }
}
