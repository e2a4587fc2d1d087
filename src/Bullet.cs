using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TakeThisOrDie
{
    /// <summary>
    /// A bullet is reused from its owner's pool; _alive decides whether it is moved, tested for
    /// hits and drawn.
    /// </summary>
    class Bullet
    {
        //attributes
        private Texture2D _image;
        private Vector2 _position, _oldPosition, _startPosition, _targetPosition, _origin;
        private Color[] _colorData;
        private Rectangle _rectangle;
        private double _rotation;
        private Boolean _alive;
        private Vector2 _direction;

        public Bullet(Texture2D newImage, Vector2 newPosition)
        {
            _image = newImage;
            _position = newPosition;
            _alive = false;
            // Same rotation origin rule as Player: half-size by integer division.
            _origin = new Vector2(_image.Width / 2, _image.Height / 2); //image origin point, needed for rotating image around itself
        }

        //functions
        ///<summary>
        ///sets the direction of travel normalized, called direction is basically how it's released and where it's going (between source and target)
        ///</summary>
        public void setDirection(Vector2 newDirection)
        {
            _direction = newDirection;
            // A zero vector, when the target equals the start, normalizes to NaN components and
            // the bullet then never moves on screen.
            _direction.Normalize();
        }

        ///<summary>
        ///returns the direction to be used in code
        ///</summary>
        public Vector2 getDirection()
        {
            return _direction;
        }

        ///<summary>
        ///sets bullet rotation in radians
        ///</summary>
        public void setRotation(double newRotation)
        {
            _rotation = newRotation;
        }

        ///<summary>
        ///returns bullet rotation in radians
        ///</summary>
        public double getRotation()
        {
            return _rotation;
        }

        ///<summary>
        ///sets alive status boolean
        ///</summary>
        public void setAliveStatus(Boolean newAliveStatus)
        {
            _alive = newAliveStatus;
        }

        ///<summary>
        ///returns alive status as a boolean
        ///</summary>
        public Boolean getAliveStatus()
        {
            return _alive;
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
            // Centred on _position to match the drawing origin; the box is not rotated with the
            // sprite.
            _rectangle = new Rectangle((int)_position.X - (_image.Width / 2), (int)_position.Y - (_image.Height / 2), _image.Width, _image.Height);
            return _rectangle;
        }

        ///<summary>
        ///sets bullet position (redundant)
        ///</summary>
        public void setPosition(Vector2 newPosition)
        {
            _position = newPosition;
        }

        ///<summary>
        ///returns bullet position (redundant)
        ///</summary>
        public Vector2 getPosition()
        {
            return _position;
        }

        ///<summary>
        ///sets the target position that the bullet should start traveling towards
        ///</summary>
        public void setTargetPosition(Vector2 newTargetPosition)
        {
            _targetPosition = newTargetPosition;
        }

        ///<summary>
        ///returns the target position to be used in code
        ///</summary>
        public Vector2 getTargetPosition()
        {
            return _targetPosition;
        }

        ///<summary>
        ///sets the bullet start position for source purposes
        ///</summary>
        public void setStartPosition(Vector2 newStartPosition)
        {
            _startPosition = newStartPosition;
        }

        ///<summary>
        ///returns the bullet start position to be used in code
        ///</summary>
        public Vector2 getStartPosition()
        {
            return _startPosition;
        }

        ///<summary>
        ///sets the bullet's old position for collision purposes
        ///</summary>
        public void setOldPosition(Vector2 newPosition)
        {
            _oldPosition = newPosition;
        }
        
        ///<summary>
        ///returns old position of the bullet for collision purposes
        ///</summary>
        public Vector2 getOldPosition()
        {
            return _oldPosition;
        }

        ///<summary>
        ///draws the bullet (redundant)
        ///</summary>
        public void draw(SpriteBatch spriteBatch)
        {
            // Dead bullets stay in the pool but are skipped here.
            if (_alive)
            {
                spriteBatch.Draw(_image, _position, null, Color.White, (float)_rotation, _origin, 1f, SpriteEffects.None, 0.5f);
            }
        }
    }
}
