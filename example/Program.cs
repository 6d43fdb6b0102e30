// The start: the game from scene 0, played by the player's actions on standard input, one a line
using System;
using UnityEngine;

Game.Start();
string line;
// Stops at the end of input or once the game has quit.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Game.Do(line);
}
