using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TakeThisOrDie
{
    /// <summary>
    /// Static scenery drawn centred on its position, with an adjustable scale.
    /// </summary>
    class Platform
    {
        //attributes
        private Texture2D _image;
        private Vector2 _position, _origin;
        private Color[] _colorData;
        private Rectangle _rectangle;
        private float _scale;

        public Platform(Texture2D newImage, Vector2 newPosition)
        {
            _image = newImage;
            _position = newPosition;
            _scale = 1.0f;
            // Must run after _image is set.
            setOrigin();
        }

        //functions
        ///<summary>
        ///sets platform scale variable
        ///</summary>
        public void setScale(float newScale)
        {
            _scale = newScale;
        }

        ///<summary>
        ///returns platform scale variable
        ///</summary>
        public float getScale()
        {
            return _scale;
        }

        ///<summary>
        ///sets origin of the image for use of rotations
        ///</summary>
        public void setOrigin()
        {
            _origin = new Vector2(_image.Width / 2, _image.Height / 2); //image origin point, needed for rotating image around itself
        }

        ///<summary>
        ///gets colorData needed for pixel-perfect collision
        ///</summary>
        public Color[] getColorData()
        {
            // Sampled at the scaled size of getRec, as Hit needs one colour for each pixel of the box.
            Color[] imageData = new Color[_image.Width * _image.Height];
            _image.GetData(imageData);
            Rectangle rectangle = getRec();
            _colorData = new Color[rectangle.Width * rectangle.Height];
            for (int i = 0; i < _colorData.Length; i++)
            {
                _colorData[i] = imageData[(int)(i % rectangle.Width / _scale) + (int)(i / rectangle.Width / _scale) * _image.Width];
            }
            return _colorData;
        }

        ///<summary>
        ///gets the rectangle needed for the source rectangle for pixel-perfect collision and for checking collisions
        ///</summary>
        public Rectangle getRec()
        {
            _rectangle = new Rectangle((int)_position.X - (int)(_origin.X * _scale), (int)_position.Y - (int)(_origin.Y * _scale), (int)(_image.Width * _scale), (int)(_image.Height * _scale));
            return _rectangle;
        }

        ///<summary>
        ///sets position new position for (redundant)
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
        ///sets new texture for platform in the case that different kinds of platforms are added (redundant)
        ///</summary>
        public void setTexture(Texture2D newImage)
        {
            _image = newImage;
            setOrigin();
        }

        ///<summary>
        ///draws the platform
        ///</summary>
        public void draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(_image, _position, null, Color.White, 0, _origin, _scale, SpriteEffects.None, 0.5f);
        }
    }
}
