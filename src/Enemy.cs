using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TakeThisOrDie
{
    /// <summary>
    /// Mirrors Player's pooled bullets but aims at the player and damages them instead of counting
    /// kills.
    /// </summary>
    class Enemy
    {
        //attributes
        private Texture2D _image, _weaponTexture, _bulletTexture;
        private Vector2 _position, _oldPosition, _origin, _weaponOrigin;
        private Color[] _colorData;
        private Rectangle _rectangle;
        private float _speed;
        private double  _weaponRotation;
        private SpriteEffects _flipEffect;
        private Boolean _alive, _hitPlayer;
        /// <summary>
        /// Counts moveBullets calls while the red flash is active.
        /// </summary>
        int  _playerHurtTimer;

        //bullet functions 
        private Bullet[] _bullet;
        /// <summary>
        /// Not advanced by fireWeapon; the caller must wrap it below _bulletCount.
        /// </summary>
        private int _activeBullet; //bullet index, tells have to count up after every shot
        private int _bulletCount; //stores total amount of bullets to manipulate
        private float _bulletSpeed; // bullet speed

        public Enemy(Texture2D newImage, Texture2D newWeapon, Texture2D newBulletTexture, int newBulletCount, float newBulletSpeed, Vector2 newPosition, float newSpeed)
        {
            _image = newImage;
            _bulletTexture = newBulletTexture;
            _weaponTexture = newWeapon;
            _position = newPosition;
            _oldPosition = newPosition;
            _speed = newSpeed;
            _flipEffect = SpriteEffects.None;
            _bulletCount = newBulletCount;
            _bulletSpeed = newBulletSpeed;
            _bullet = new Bullet[_bulletCount];
            _alive = true;
            _hitPlayer = false;

            //makes empty bullets around the enemy, for efficiency, all set to not alive
            for (int i = 0; i < _bulletCount; i++)
            {
                _bullet[i] = new Bullet(_bulletTexture, _position);
            }


            _origin = new Vector2(_image.Width / 2, _image.Height / 2); //image origin point, needed for rotating image around itself
            _weaponOrigin = new Vector2(_weaponTexture.Width / 2, _weaponTexture.Height / 2);
        }

        //functions
        ///<summary>
        ///sets alive stats 
        ///</summary>
        public void setAliveStatus(Boolean newAliveStatus)
        {
            _alive = newAliveStatus;
        }

        ///<summary>
        ///returns whether the enemy is alive or not
        ///</summary>
        public Boolean getAliveStatus()
        {
            return _alive;
        }

        ///<summary>
        ///returns current active bullet number
        ///</summary>
        public int getActiveBullet()
        {
            return _activeBullet;
        }

        ///<summary>
        ///sets current active bullet number
        ///</summary>
        public void setActiveBullet(int newActiveBullet)
        {
            _activeBullet = newActiveBullet;
        }

        ///<summary>
        ///shoots bullet towards player
        ///</summary>
        public void fireWeapon(Mechanics mechanic, Player player)
        {
            //sets new bullet alive
            _bullet[_activeBullet].setAliveStatus(true);
            _bullet[_activeBullet].setPosition(_position);
            _bullet[_activeBullet].setStartPosition(_position);

            _bullet[_activeBullet].setTargetPosition(player.getPosition());
            // The negated start - target points from the enemy toward the player's position at the
            // moment of firing; the shot does not track the player afterwards.
            _bullet[_activeBullet].setDirection(-mechanic.AtoB(_bullet[_activeBullet].getTargetPosition(), _bullet[_activeBullet].getStartPosition())); //calculates fire direction
            // Works on a copied struct, so it has no effect; setDirection already normalized it.
            _bullet[_activeBullet].getDirection().Normalize();

            //sets bullet rotation so it fires towards player
            Vector2 distance = _bullet[_activeBullet].getStartPosition() - _bullet[_activeBullet].getTargetPosition();
            float rotation = (float)Math.Atan2(distance.Y, distance.X);
            
            _bullet[_activeBullet].setRotation(rotation);
        }

        ///<summary>
        ///bullet movement and collisions including flashing the player red for a short time when hit
        ///</summary>
        public void moveBullets(Mechanics mechanic, Player player)
        {
            //checks if bullets are alive, moves bullet along, checks for collisions
            for (int i = 0; i < _bulletCount; i++)
            {
                if (_bullet[i].getAliveStatus())
                {
                    _bullet[i].setPosition(_bullet[i].getPosition() + _bullet[i].getDirection() * _bulletSpeed); //moves bullet

                    //checks if within bounds to set alive or not
                    if (_bullet[i].getPosition().X < 0 || _bullet[i].getPosition().X > 1024 || _bullet[i].getPosition().Y > 768 || _bullet[i].getPosition().Y < 0)
                    {
                        _bullet[i].setAliveStatus(false);
                    }

                    // This runs even when the enemy is dead, so its bullets already in flight can
                    // still hurt the player. Each hit costs exactly 1 health.
                    if (mechanic.Hit(player.getRec(), player.getColorData(), _bullet[i].getRec(), _bullet[i].getColorData()))
                    {
                        player.setHealth(player.gethealth()-1);
                        _bullet[i].setAliveStatus(false);
                        _hitPlayer = true;
                    }
                }
            }

            //flashes the player red when hit, starts countdown timer for flash time length
            if (_hitPlayer)
            {
                // Counting from 0, the flash lasts four calls: the timer reads 0, 1, 2, then 3,
                // when the colour resets and the count goes back to 0.
                player.setColor(Color.Red);

                //resets player hit timer once it has passed 2
                if (_playerHurtTimer > 2)
                {
                    _hitPlayer = false;
                    player.setColor(Color.White);
                    // Each enemy keeps its own timer, so another enemy's reset can turn the player
                    // white early.
                    _playerHurtTimer = 0;
                }
                else
                {
                    _playerHurtTimer++;
                }
            }
        }

        ///<summary>
        ///returns enemy speed
        ///</summary>
        public float getSpeed()
        {
            return _speed;
        }

        ///<summary>
        ///gets colorData needed for pixel-perfect collision
        ///</summary>
        public Color[] getColorData()
        {
            _colorData = new Color[_image.Width * _image.Height];
            _image.GetData(_colorData);
            return _colorData;
        }

        ///<summary>
        ///gets the rectangle needed for the source rectangle for pixel-perfect collision and for checking collisions
        ///</summary>
        public Rectangle getRec()
        {
            _rectangle = new Rectangle((int)_position.X - (_image.Width / 2), (int)_position.Y - (_image.Height / 2), _image.Width, _image.Height);
            return _rectangle;
        }

        ///<summary>
        ///resets all dead bullets
        ///</summary>
        public void resetBullets()
        {
            for (int i = 0; i < _bulletCount; i++)
            {
                _bullet[i].setAliveStatus(false);
                _activeBullet = 0;
            }
        }

        ///<summary>
        ///sets position of the enemy (redundant)
        ///</summary>
        public void setPosition(Vector2 newPosition)
        {
            _position = newPosition;
        }

        ///<summary>
        ///returns current position of enemy
        ///</summary>
        public Vector2 getPosition()
        {
            return _position;
        }

        ///<summary>
        ///sets weapon rotation
        ///</summary>
        public void setRotation(double newRotation)
        {
            _weaponRotation = newRotation;
        }

        ///<summary>
        ///gets weapon rotation
        ///</summary>
        public double getRotation()
        {
            return _weaponRotation;
        }

        ///<summary>
        ///sets the old position of the enemy for collision purposes
        ///</summary>
        public void setOldPosition(Vector2 newPosition)
        {
            _oldPosition = newPosition;
        }

        ///<summary>
        ///returns old position of the enemy for collision purposes
        ///</summary>
        public Vector2 getOldPosition()
        {
            return _oldPosition;
        }

        ///<summary>
        ///draws enemy
        ///</summary>
        public void draw(SpriteBatch spriteBatch)
        {
            //bullet draws: draws a bullet if alive, functions within the bullet draw class
            for (int i = 0; i < _bulletCount; i++)
            {
                _bullet[i].draw(spriteBatch);
            }

            // Bullets are drawn above even when the enemy is dead, so shots already fired stay
            // visible.
            if (_alive)
            {
                spriteBatch.Draw(_image, _position, null, Color.White, 0, _origin, 1f, SpriteEffects.None, 0.5f); //draws enemy

                //flips weapon if needed, scaler as rotation because of weapon image
                if (_weaponRotation < MathHelper.ToRadians(90))
                {
                    _flipEffect = SpriteEffects.None;
                }
                else
                {
                    _flipEffect = SpriteEffects.FlipVertically;
                }

                spriteBatch.Draw(_weaponTexture, new Vector2(_position.X, _position.Y + 20), null, Color.White, (float)_weaponRotation, _weaponOrigin, 1f, _flipEffect, 0.5f); //draws weapon
            }
        }
    }
}
