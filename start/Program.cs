using System;

namespace Start
{
    // The Unity player's part: sets up the engine stand-in, registers the scenes and assets the game
    // loads by name, and runs the frame loop. Until the engine stand-in lands it only starts and ends.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("start: no scene registered yet");
            return 0;
        }
    }
}
