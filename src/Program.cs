using System;

namespace TakeThisOrDie
{
    /// <summary>
    /// The start: runs the game until its window closes.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
