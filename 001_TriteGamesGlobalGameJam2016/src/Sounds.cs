using System.Collections.Generic;
using System.Media;

namespace Trite.Games.GlobalGameJam2016
{
    /// <summary>
    /// WAV files by path, each loaded once; the music loops until other music replaces it.
    /// </summary>
    public static class Sounds
    {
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
            _players[path].Play();
        }

        public static void PlayMusic(string path)
        {
            _music?.Stop();
            Load(path);
            _music = _players[path];
            _music.PlayLooping();
        }
    }
}
