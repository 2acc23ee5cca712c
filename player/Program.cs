/*
 * Starts the game in its Start scene and runs one command a line from standard input, until "quit".
 */
using System;

public static class Program
{
	public static void Main()
	{
		Console.WriteLine("Start scene. Commands: tap PATH, drag PATH DX DY, trash PATH, pinch PATH D, twist PATH A, scroll PATH DY, wait N, show [PATH], quit");
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null && Host.Run(line))
		{
		}
	}
}
