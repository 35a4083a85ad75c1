/*
 * Draws the heads-up display: icons for the items the player holds, a row of photo textures that
 * scroll off to the left one at a time, then a score that counts up to Score. Tick drives both
 * animations through shared counters, and the count-up waits until _index has passed every photo.
 * Render draws nothing until Player is set.
 */
using System.Collections.Generic;
using Trite.Engine.Content.Loading;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Engine.Scenes;
using Trite.Games.GlobalGameJam2016.Entities;

namespace Trite.Games.GlobalGameJam2016.Scenes
{
    public class UIScene : Scene
    {
        private ITexture _cameraIcon;
        private ITexture _boatIcon;
        private ITexture _scoreIcon;

        /// <summary>
        /// _offset is the row's leftward scroll in pixels, _index counts the photos that have
        /// scrolled away, and _elapsed is the wait before the current one moves.
        /// </summary>
        private float _offset;
        private int _index;
        private float _elapsed;

        private int _renderedScore;

        private float _elapsedSoundTime;

        private ITexture[] _buttons;
        private ITexture _textSheet;

        public UIScene()
        {
            Polaroids = new List<ITexture>();
        }

        public Player Player { get; set; }

        public List<ITexture> Polaroids { get; private set; }

        public int Score { get; set; }

        public override void LoadContent(IContentLoader loader)
        {
            _cameraIcon = Content.Query<ITexture>("./Sprites/Assets/UI/equipment-icons_camera.png");
            _boatIcon = Content.Query<ITexture>("./Sprites/Assets/UI/equipment-icons_boat.png");
            _scoreIcon = Content.Query<ITexture>("./Sprites/Assets/UI/score-icon.png");
            _textSheet = Content.Query<ITexture>("./Sprites/Assets/UI/numbers.png");
            _buttons = new[]
            {
                Content.Query<ITexture>("./Sprites/Assets/UI/buttons_000.png"),
                Content.Query<ITexture>("./Sprites/Assets/UI/buttons_001.png"),
            };
        }

        public override void Tick(float elapsed)
        {
            if (Polaroids.Count > _index)
            {
                _elapsed += elapsed;
                // Each photo waits one second, then scrolls at 100 pixels per second until the row
                // has moved by its width plus the 5-pixel gap; 30-pixel photos give a first target
                // of 35.
                if (_elapsed >= 1)
                {
                    _offset += 100 * elapsed;
                    float target = (_index + 1) * (Polaroids[_index].Width + 5);
                    if (_offset >= target)
                    {
                        _index++;
                        // Snapping to target keeps the last step's overshoot out of the next
                        // photo's distance.
                        _offset = target;
                        _elapsed = 0f;
                    }
                }
            }

            if (_index >= Polaroids.Count && _index > 0)
            {
                if (_renderedScore != Score)
                {
                    _elapsedSoundTime += elapsed;

                    if (_elapsedSoundTime >= 0.2f)
                    {
                        _elapsedSoundTime -= 0.2f;
                        Sounds.Play("./Sounds/score.wav");
                    }
                }

                // The shown score rises 15 per tick, not per second, and is clamped: Score 100
                // shows 15, 30 … 90, then 100 on the seventh tick.
                _renderedScore += 15;
                if (_renderedScore > Score)
                {
                    _renderedScore = Score;
                }
            }
        }

        public override void Render()
        {
            if (Player == null) return;

            if (Player.HasItem("camera"))
            {
                GraphicsDevice.Render(_cameraIcon, new Rectangle(GraphicsDevice.BackBuffer.Width - _cameraIcon.Width - 5, 5, _cameraIcon.Width, _cameraIcon.Height));
            }

            if (Player.HasItem("boat"))
            {
                // Uses the camera icon's width even when no camera is held, so the boat keeps the
                // same place either way.
                GraphicsDevice.Render(_boatIcon, new Rectangle(GraphicsDevice.BackBuffer.Width - _boatIcon.Width - _cameraIcon.Width - 10, 5, _boatIcon.Width, _boatIcon.Height));
            }

            for (int i = 0; i < Polaroids.Count; i++)
            {
                GraphicsDevice.Render(Polaroids[i], new Rectangle(5 + i * (Polaroids[i].Width + 5) - _offset, 5, Polaroids[i].Width, Polaroids[i].Height));
            }

            if (_index >= Polaroids.Count)
            {
                RenderText(new Vector2(5, 5), _renderedScore.ToString());
            }
        }

        /// <summary>
        /// Each character goes through int.Parse, so text must be digits only; a minus sign throws
        /// FormatException. Glyphs are 7x10 cells on the sheet, drawn 8 pixels apart: for "42" the
        /// 4 comes from x 28 and the 2 from x 14.
        /// </summary>
        public void RenderText(Vector2 position, string text)
        {
            Vector2 offset = position;
            for (int i = 0; i < text.Length; i++)
            {
                int number = int.Parse(text[i].ToString());
                GraphicsDevice.Render(_textSheet, new Rectangle(0, 0, 7, 10) + offset, new Rectangle(number * 7, 0, 7, 10));
                offset += new Vector2(8, 0);
            }
        }
    }
}
