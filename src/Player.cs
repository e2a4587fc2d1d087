using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TakeThisOrDie
{
    /// <summary>
    /// Holds a fixed pool of bullets sized at construction; shots reuse slots by index rather than
    /// allocating new bullets.
    /// </summary>
    class Player
    {
        //attributes
        private Texture2D _image, _weaponTexture, _bulletTexture;
        private Vector2 _position, _oldPosition, _origin, _weaponOrigin;
        private Color[] _colorData;
        private Rectangle _rectangle;
        private bool _jumping, _doubleJumping, _grounded;
        private int _platformNumber;
        private double _weaponRotation;
        private SpriteEffects _flipEffect;
        private int _health;
        /// <summary>
        /// Kept here rather than on the enemies so the tally survives when enemies are recreated.
        /// </summary>
        private int _enemyKillCount; //has to be here because of respawning player/enemies kills not registering
        private Color _color;

        //bullet functions 
        private Bullet[] _bullet;
        /// <summary>
        /// Never advanced by fireWeapon itself; the caller must move it on and keep it below
        /// _bulletCount, or the next shot indexes past the array.
        /// </summary>
        private int _activeBullet; //bullet index, tells have to count up after every shot
        private int _bulletCount; //stores total amount of bullets to manipulate
        private float _bulletSpeed; // bullet speed

        public Player(Texture2D newImage, Texture2D newWeaponTexture, Texture2D newBulletTexture, int newBulletCount, float newBulletSpeed, Vector2 newPosition)
        {
            _image = newImage;
            _bulletTexture = newBulletTexture;
            _weaponTexture = newWeaponTexture;
            _position = newPosition;
            _oldPosition = newPosition;
            // -1 means the player is not standing on any platform.
            _platformNumber = -1;
            _jumping = false;
            _doubleJumping = false;
            _flipEffect = SpriteEffects.None;
            _bulletCount = newBulletCount;
            _bulletSpeed = newBulletSpeed;
            _bullet = new Bullet[_bulletCount];
            // Each enemy bullet hit subtracts 1, so the player survives 49 hits and reaches 0 on
            // the 50th.
            _health = 50;
            _color = Color.White;

            //makes empty bullets around the player, for efficiency, all set to not alive
            for (int i = 0; i < _bulletCount; i++)
            {
                // Every pool slot starts dead, so nothing is drawn or moved until fireWeapon
                // revives it.
                _bullet[i] = new Bullet(_bulletTexture, _position);
            }

            // Integer division, so an odd-sized sprite's origin sits half a pixel off centre, e.g.
            // 33 wide gives 16.
            _origin = new Vector2(_image.Width / 2, _image.Height / 2); //image origin point, needed for rotating image around itself
            _weaponOrigin = new Vector2(_weaponTexture.Width / 2, _weaponTexture.Height / 2);
        }

        //functions
        ///<summary>
        ///changes player color 
        ///</summary>
        public void setColor (Color newColor)
        {
            _color = newColor;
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
        ///shoots bullet towards mouse
        ///</summary>
        public void fireWeapon(Mechanics mechanic)
        {
            //sets new bullet alive
            _bullet[_activeBullet].setAliveStatus(true);
            // Start and position both take the player's centre, so the shot leaves from the middle
            // of the sprite.
            _bullet[_activeBullet].setPosition(_position);
            _bullet[_activeBullet].setStartPosition(_position);

            //gets mouse state to calculate target position
            MouseState ms = Mouse.GetState();
            // Mouse coordinates are window pixels, the same space as _position, so no conversion
            // is applied.
            _bullet[_activeBullet].setTargetPosition(new Vector2(ms.X, ms.Y));
            // AtoB(target, start) gives start - target; negating it points from the player to the
            // cursor, and setDirection normalizes it.
            _bullet[_activeBullet].setDirection(-mechanic.AtoB(_bullet[_activeBullet].getTargetPosition(), _bullet[_activeBullet].getStartPosition())); //calculates fire direction
            // getDirection returns a copy of the struct, so this Normalize leaves the stored
            // direction unchanged; setDirection has already normalized it.
            _bullet[_activeBullet].getDirection().Normalize();

            //sets bullet rotation so it fires towards mouse
            Vector2 distance = _bullet[_activeBullet].getStartPosition() - _bullet[_activeBullet].getTargetPosition();
            // The angle of start - target points from the cursor back to the player, opposite the
            // direction of travel.
            float rotation = (float)Math.Atan2(distance.Y, distance.X);
            
            _bullet[_activeBullet].setRotation(rotation);
        }

        ///<summary>
        ///moves and checks bullets for enemy collisions
        ///</summary>
        public void moveBullets(Mechanics mechanic, Enemy[] enemy, int enemyCount)
        {
            //checks if bullets are alive, moves bullet along, checks for collisions
            for (int i = 0; i < _bulletCount; i++)
            {
                if (_bullet[i].getAliveStatus())
                {
                    // The direction has unit length, so each call moves the bullet exactly
                    // _bulletSpeed pixels.
                    _bullet[i].setPosition(_bullet[i].getPosition() + _bullet[i].getDirection() * _bulletSpeed); //moves bullet

                    //checks if within bounds to set alive or not
                    if (_bullet[i].getPosition().X < 0 || _bullet[i].getPosition().X > 1024 || _bullet[i].getPosition().Y > 768 || _bullet[i].getPosition().Y < 0)
                    {
                        _bullet[i].setAliveStatus(false);
                    }

                    //checks if enemy hit then kills them
                    for (int e = 0; e < enemyCount; e++)
                    {
                        // An out-of-bounds bullet killed just above is still tested on this pass.
                        // One bullet can kill several overlapping enemies in the same frame, each
                        // adding a kill.
                        if (enemy[e].getAliveStatus() && mechanic.Hit(enemy[e].getRec(), enemy[e].getColorData(), _bullet[i].getRec(), _bullet[i].getColorData()))
                        {
                            enemy[e].setAliveStatus(false); //kills enemy
                            _bullet[i].setAliveStatus(false); //kills bullet
                            _enemyKillCount++;
                        }
                    }
                }
            }
        }

        ///<summary>
        ///returns enemyKillCount
        ///</summary>
        public int getEnemyKillCount()
        {
            return _enemyKillCount;
        }

        ///<summary>
        ///sets enemyKillCount
        ///</summary>
        public void setEnemyKillCount(int newEnemyKillCount)
        {
            _enemyKillCount = newEnemyKillCount;
        }

        ///<summary>
        ///returns platform number returns -1 if none
        ///</summary>
        public int getPlatformNumber()
        {
            return _platformNumber;
        }

        ///<summary>
        ///sets platform number
        ///</summary>
        public void setPlatformNumber(int newPlatformNumber)
        {
            _platformNumber = newPlatformNumber;
        }

        ///<summary>
        ///resets all dead bullet
        ///</summary>
        public void resetBullets()
        {
            for (int i = 0; i < _bulletCount; i++)
            {
                _bullet[i].setAliveStatus(false);
                // Set inside the loop, so with an empty pool _activeBullet is left as it was.
                _activeBullet = 0;
            }
        }

        ///<summary>
        ///returns health
        ///</summary>
        public int gethealth()
        {
            return _health;
        }

        ///<summary>
        ///sets health
        ///</summary>
        public void setHealth(int newHealth)
        {
            _health = newHealth;
        }

        ///<summary>
        ///returns whether the player is on the ground/platform or not
        ///</summary>
        public Boolean getGroundedStatus()
        {
            return _grounded;
        }

        ///<summary>
        ///sets grounded status
        ///</summary>
        public void setGroundedStatus(Boolean newGroundedStatus)
        {
            _grounded = newGroundedStatus; 
        }

        ///<summary>
        ///returns whether or not the player is jumping
        ///</summary>
        public Boolean getJumpingStatus()
        {
            return _jumping;
        }

        ///<summary>
        ///sets jumping status
        ///</summary>
        public void setJumpingStatus(Boolean newJumpingStatus)
        {
            _jumping = newJumpingStatus;
        }

        ///<summary>
        ///returns whether or not the player is double jumping
        ///</summary>
        public Boolean getDoubleJumpingStatus()
        {
            return _doubleJumping;
        }

        ///<summary>
        ///sets double jump status
        ///</summary>
        public void setDoubleJumpingStatus(Boolean newDoubleJumpingStatus)
        {
            _doubleJumping = newDoubleJumpingStatus;
        }

        ///<summary>
        ///gets colorData needed for pixel-perfect collision
        ///</summary>
        public Color[] getColorData()
        {
            // Reads every pixel back from the texture on each call; collision checks call this
            // every frame.
            _colorData = new Color[_image.Width * _image.Height];
            _image.GetData(_colorData);
            return _colorData;
        }

        ///<summary>
        ///gets the rectangle needed for the source rectangle for pixel-perfect collision and for checking collisions
        ///</summary>
        public Rectangle getRec()
        {
            // The box is centred on _position to match the drawing origin, and it ignores scale
            // and rotation.
            _rectangle = new Rectangle((int)_position.X - (_image.Width / 2), (int)_position.Y - (_image.Height / 2), _image.Width, _image.Height);
            return _rectangle;
        }

        ///<summary>
        ///sets position of player (redundant)
        ///</summary>
        public void setPosition(Vector2 newPosition)
        {
            _position = newPosition;
        }

        ///<summary>
        ///returns current position (redundant)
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
        ///sets the players old position for collision purposes
        ///</summary>
        public void setOldPosition(Vector2 newPosition)
        {
            _oldPosition = newPosition;
        }

        ///<summary>
        ///returns old position of the player for collision purposes
        ///</summary>
        public Vector2 getOldPosition()
        {
            return _oldPosition;
        }

        ///<summary>
        ///draws the player (redundant)
        ///</summary>
        public void draw(SpriteBatch spriteBatch)
        {
            //bullet draws: draws a bullet if alive, functions within the bullet draw class
            for (int i = 0; i < _bulletCount; i++)
            {
                _bullet[i].draw(spriteBatch);
            }

            // Drawn without flip or rotation; only the weapon turns toward the cursor.
            spriteBatch.Draw(_image, _position, null, _color, 0, _origin, 1f, SpriteEffects.None, 0.5f); //draws player

            MouseState ms = Mouse.GetState();

            //flips weapon if mouse goes left/right of player
            if (ms.X < _position.X)
            {
                _flipEffect = SpriteEffects.None;
            }
            else
            {
                // When the cursor is right of the player the weapon is flipped vertically, so it
                // stays upright when rotated past 90 degrees.
                _flipEffect = SpriteEffects.FlipVertically;
            }

            // The weapon is drawn 20 pixels below the player's centre.
            spriteBatch.Draw(_weaponTexture, new Vector2(_position.X, _position.Y + 20), null, Color.White, (float)_weaponRotation, _weaponOrigin, 1f, _flipEffect, 0.5f); //draws weapon
        }
    }
}
