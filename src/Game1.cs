using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TakeThisOrDie
{
    /// <summary>
    /// Creates the level, the player and the enemies, reads keyboard and mouse, runs each frame and
    /// draws.
    /// </summary>
    class Game1 : Game
    {
        //attributes
        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        private Mechanics _mechanic;
        private Player _player;
        private Enemy[] _enemy;
        private Platform[] _platform;
        private KeyboardState _oldKeyboard;
        private MouseState _oldMouse;
        private float _playerVelocity; //vertical speed, negative is up
        private Vector2 _playerStart = new Vector2(512, 700);
        private const int _playerBulletCount = 20, _enemyBulletCount = 10, _enemyCount = 4;
        private const float _playerSpeed = 5f, _jumpSpeed = 12f, _gravity = 0.5f;

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = 1024; //the bounds that Player and Enemy give their bullets
            _graphics.PreferredBackBufferHeight = 768;
            IsMouseVisible = true;
        }

        //functions
        ///<summary>
        ///loads a texture from its PNG at run time
        ///</summary>
        private Texture2D loadTexture(string name)
        {
            using (Stream stream = TitleContainer.OpenStream(Path.Combine("Content", name + ".png")))
            {
                return Texture2D.FromStream(GraphicsDevice, stream);
            }
        }

        ///<summary>
        ///loads the art and creates the player, the enemies and the level
        ///</summary>
        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _mechanic = new Mechanics();
            _player = new Player(loadTexture("player"), loadTexture("playerWeapon"), loadTexture("playerBullet"), _playerBulletCount, 12f, _playerStart);

            Texture2D enemyImage = loadTexture("enemy"), enemyWeapon = loadTexture("enemyWeapon"), enemyBullet = loadTexture("enemyBullet");
            _enemy = new Enemy[_enemyCount];
            for (int i = 0; i < _enemyCount; i++)
            {
                _enemy[i] = new Enemy(enemyImage, enemyWeapon, enemyBullet, _enemyBulletCount, 6f, Vector2.Zero, 1.5f);
            }
            spawnEnemies();

            //a floor of four platforms across the bottom of the window, then three ledges
            Texture2D platformImage = loadTexture("platform");
            Vector2[] layout = { new Vector2(128, 756), new Vector2(384, 756), new Vector2(640, 756), new Vector2(896, 756), new Vector2(224, 640), new Vector2(800, 640), new Vector2(512, 500) };
            _platform = new Platform[layout.Length];
            for (int i = 0; i < layout.Length; i++)
            {
                _platform[i] = new Platform(platformImage, layout[i]);
            }
        }

        ///<summary>
        ///returns the player
        ///</summary>
        public Player getPlayer()
        {
            return _player;
        }

        ///<summary>
        ///returns the enemies
        ///</summary>
        public Enemy[] getEnemies()
        {
            return _enemy;
        }

        ///<summary>
        ///returns the platforms of the level
        ///</summary>
        public Platform[] getPlatforms()
        {
            return _platform;
        }

        ///<summary>
        ///brings every enemy back alive at a random position in the open air above the platforms
        ///</summary>
        private void spawnEnemies()
        {
            for (int i = 0; i < _enemyCount; i++)
            {
                _enemy[i].setAliveStatus(true);
                _enemy[i].setPosition(new Vector2(_mechanic.randomNumber(40, 985), _mechanic.randomNumber(40, 440)));
                _enemy[i].setOldPosition(_enemy[i].getPosition());
                _enemy[i].resetBullets();
            }
        }

        ///<summary>
        ///returns whether the rectangle overlaps platform i, pixel-perfect
        ///</summary>
        private Boolean hitPlatform(Rectangle rectangle, Color[] colorData, int i)
        {
            return _mechanic.Hit(rectangle, colorData, _platform[i].getRec(), _platform[i].getColorData());
        }

        ///<summary>
        ///reads keyboard and mouse once, then runs the frame
        ///</summary>
        protected override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyDown(Keys.Escape))
            {
                Exit();
            }

            updateFrame(keyboard, Mouse.GetState());
            base.Update(gameTime);
        }

        ///<summary>
        ///one frame of play with the given keyboard and mouse states
        ///</summary>
        public void updateFrame(KeyboardState keyboard, MouseState mouse)
        {
            movePlayer(keyboard);

            //weapon turns toward the mouse, one shot a click
            Vector2 aim = _player.getPosition() - new Vector2(mouse.X, mouse.Y);
            _player.setRotation(Math.Atan2(aim.Y, aim.X));
            if (mouse.LeftButton == ButtonState.Pressed && _oldMouse.LeftButton == ButtonState.Released)
            {
                _player.fireWeapon(_mechanic);
                _player.setActiveBullet((_player.getActiveBullet() + 1) % _playerBulletCount);
            }
            _player.moveBullets(_mechanic, _enemy, _enemyCount);

            moveEnemies();

            //a new wave once every enemy is dead, the kill count carries on
            if (Array.TrueForAll(_enemy, e => !e.getAliveStatus()))
            {
                spawnEnemies();
            }

            //death restarts the round
            if (_player.gethealth() <= 0)
            {
                _player.setPosition(_playerStart);
                _player.setOldPosition(_playerStart);
                _playerVelocity = 0;
                _player.setHealth(50);
                _player.setEnemyKillCount(0);
                _player.resetBullets();
                spawnEnemies();
            }

            Window.Title = "Health: " + _player.gethealth() + "  Kills: " + _player.getEnemyKillCount();
            _oldKeyboard = keyboard;
            _oldMouse = mouse;
        }

        ///<summary>
        ///runs, jumps, falls and lands the player on the platforms
        ///</summary>
        private void movePlayer(KeyboardState keyboard)
        {
            _player.setOldPosition(_player.getPosition());
            Rectangle oldRectangle = _player.getRec();
            Color[] colorData = _player.getColorData();
            Vector2 position = _player.getPosition();

            if (keyboard.IsKeyDown(Keys.A))
            {
                position.X -= _playerSpeed;
            }
            if (keyboard.IsKeyDown(Keys.D))
            {
                position.X += _playerSpeed;
            }
            position.X = MathHelper.Clamp(position.X, oldRectangle.Width / 2, 1024 - oldRectangle.Width / 2);
            _player.setPosition(position);

            //walking off the edge of its platform makes it fall again
            Rectangle below = _player.getRec();
            below.Offset(0, 1);
            if (_player.getGroundedStatus() && !hitPlatform(below, colorData, _player.getPlatformNumber()))
            {
                _player.setGroundedStatus(false);
                _player.setPlatformNumber(-1);
                _playerVelocity = 0;
            }

            //jump when grounded, one double jump in the air after that jump
            if (keyboard.IsKeyDown(Keys.W) && _oldKeyboard.IsKeyUp(Keys.W))
            {
                if (_player.getGroundedStatus())
                {
                    _playerVelocity = -_jumpSpeed;
                    _player.setGroundedStatus(false);
                    _player.setJumpingStatus(true);
                    _player.setPlatformNumber(-1);
                }
                else if (_player.getJumpingStatus() && !_player.getDoubleJumpingStatus())
                {
                    _playerVelocity = -_jumpSpeed;
                    _player.setDoubleJumpingStatus(true);
                }
            }

            if (!_player.getGroundedStatus())
            {
                _playerVelocity += _gravity;
                position.Y += _playerVelocity;
            }
            _player.setPosition(position);

            for (int i = 0; i < _platform.Length; i++)
            {
                if (hitPlatform(_player.getRec(), colorData, i))
                {
                    Rectangle platformRec = _platform[i].getRec();
                    if (_playerVelocity > 0 && oldRectangle.Bottom <= platformRec.Top)
                    {
                        //coming down onto its top: set on the top, grounded
                        _player.setPosition(new Vector2(_player.getPosition().X, platformRec.Top - oldRectangle.Height + oldRectangle.Height / 2));
                        _player.setGroundedStatus(true);
                        _player.setJumpingStatus(false);
                        _player.setDoubleJumpingStatus(false);
                        _player.setPlatformNumber(i);
                    }
                    else
                    {
                        //from the side or from below: back to the old position
                        _player.setPosition(_player.getOldPosition());
                    }
                    _playerVelocity = 0;
                }
            }
        }

        ///<summary>
        ///enemies aim, close in on the player's X and fire at random moments
        ///</summary>
        private void moveEnemies()
        {
            for (int i = 0; i < _enemyCount; i++)
            {
                if (_enemy[i].getAliveStatus())
                {
                    Vector2 aim = _enemy[i].getPosition() - _player.getPosition();
                    _enemy[i].setRotation(Math.Atan2(aim.Y, aim.X));

                    _enemy[i].setOldPosition(_enemy[i].getPosition());
                    float step = MathHelper.Clamp(-aim.X, -_enemy[i].getSpeed(), _enemy[i].getSpeed());
                    _enemy[i].setPosition(_enemy[i].getPosition() + new Vector2(step, 0));
                    for (int p = 0; p < _platform.Length; p++)
                    {
                        if (hitPlatform(_enemy[i].getRec(), _enemy[i].getColorData(), p))
                        {
                            _enemy[i].setPosition(_enemy[i].getOldPosition());
                        }
                    }

                    if (_mechanic.randomNumber(0, 150) == 0)
                    {
                        _enemy[i].fireWeapon(_mechanic, _player);
                        _enemy[i].setActiveBullet((_enemy[i].getActiveBullet() + 1) % _enemyBulletCount);
                    }
                }
                //bullets already in flight move on and hurt even after the enemy dies
                _enemy[i].moveBullets(_mechanic, _player);
            }
        }

        ///<summary>
        ///clears the screen and draws the level, the player and the enemies
        ///</summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            _spriteBatch.Begin();
            for (int i = 0; i < _platform.Length; i++)
            {
                _platform[i].draw(_spriteBatch);
            }
            _player.draw(_spriteBatch);
            for (int i = 0; i < _enemyCount; i++)
            {
                _enemy[i].draw(_spriteBatch);
            }
            _spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
