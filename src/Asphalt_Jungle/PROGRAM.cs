/*
 * Hooks a handler for unhandled exceptions before the game starts, then runs the game loop inside
 * a using block so the game is disposed when Run returns.
 */
using System;
using System.IO;

namespace Asphalt_Jungle
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            // A StreamWriter given a bare path overwrites stderr.txt in the working directory, so
            // only the latest crash's message and stack trace are kept.
            StreamWriter sw = new StreamWriter("stderr.txt");
            sw.WriteLine("{0}", "Whoops! Please contact the developers (support@gamestudio.example) with the following information:\n\n" + ex.Message + ex.StackTrace, "Fatal Error");
            sw.Close();
        }
    }
}
