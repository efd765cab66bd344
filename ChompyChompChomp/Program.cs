/*
 * Starts the game. When a debugger is attached, exceptions reach the debugger; otherwise any
 * exception that escapes the game is handed to an ExceptionGame, which is run and then disposed.
 */
using System;

using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp
{
    internal static class Program
    {
        private static void Main()
        {
            // catch exceptions when not running under debug
            if (System.Diagnostics.Debugger.IsAttached)
            {
                SandwichGame.Run(new ChompyChompChompGame());
            }
            else
            {
                try
                {
                    SandwichGame.Run(new ChompyChompChompGame());
                }
                catch (Exception e)
                {
                    using (var g = new ExceptionGame(e))
                    {
                        g.Run();
                    }
                }
            }
        }
    }
}
