using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TakeThisOrDie
{
    class Mechanics
    {
        //attributes
        private Random randomNum = new Random();

        ///<summary>
        ///returns a random number in the given range
        ///</summary>
        public int randomNumber(int min, int max)
        {
            // Next's upper bound is exclusive: randomNumber(1, 5) returns 1 to 4.
            return randomNum.Next(min, max);
        }

        ///<summary>
        ///checks for pixel-perfect collisions between 2 objects
        ///</summary>
        public Boolean Hit(Rectangle rectangleA, Color[] dataA, Rectangle rectangleB, Color[] dataB)
        {
            //checks every pixel in the overlapping area of both rectangles
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            int right = Math.Min(rectangleA.Right, rectangleB.Right);

            // If the rectangles do not overlap, top >= bottom or left >= right, so the loops run
            // zero times and the result is false.
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Converts screen coordinates into a row-major index into the texture; the
                    // arrays must be the full Width*Height of each rectangle.
                    Color A = dataA[(x - rectangleA.Left) + (y - rectangleA.Top) * rectangleA.Width];
                    Color B = dataB[(x - rectangleB.Left) + (y - rectangleB.Top) * rectangleB.Width];
                    // A hit needs both pixels to be non-transparent; fully clear pixels never
                    // collide.
                    if (A.A != 0 && B.A != 0)
                        return true; //object collided, pixel-perfect
                }
            }

            return false;
        }

        ///<summary>
        ///makes a new vector with B - A, used for firing towards target and such
        ///</summary>
        public Vector2 AtoB(Vector2 A, Vector2 B)
        {
            // Returns B - A: AtoB((1,1),(4,5)) gives (3,4).
            return new Vector2(B.X - A.X, B.Y - A.Y);
        }


    }
}
