/*
 * Starts the game, prints the first screen, then runs console commands until quit or end of input.
 */
using System;
using UnityEngine;

Commands.Start();
Console.Write(Commands.Show());
string line;
while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
    Console.Write(Commands.Run(line));
