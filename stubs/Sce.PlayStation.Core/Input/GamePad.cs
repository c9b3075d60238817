// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Input): the game pad, read
// from standard input. Each GetData call is one frame. One line is one pad state, held for a
// number of frames:
//   BUTTONS [FRAMES] [LX=f] [LY=f] [RX=f] [RY=f]
// BUTTONS is "-" for none, or names joined by "+" (Left Up Right Down Square Cross Circle
// Triangle L R Start Select). FRAMES defaults to 1, sticks to 0 (invariant-culture floats).
// Blank lines and lines starting with '#' are skipped. At the end of input the program ends with
// exit code 0, as the system closing the app would.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Sce.PlayStation.Core.Input
{
	public static class GamePad
	{
		private static readonly Dictionary<string, GamePadButtons> buttonNames =
			new Dictionary<string, GamePadButtons>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Left", GamePadButtons.Left },
			{ "Up", GamePadButtons.Up },
			{ "Right", GamePadButtons.Right },
			{ "Down", GamePadButtons.Down },
			{ "Square", GamePadButtons.Square },
			{ "Cross", GamePadButtons.Cross },
			{ "Circle", GamePadButtons.Circle },
			{ "Triangle", GamePadButtons.Triangle },
			{ "L", GamePadButtons.L },
			{ "R", GamePadButtons.R },
			{ "Start", GamePadButtons.Start },
			{ "Select", GamePadButtons.Select },
		};

		private static readonly object sync = new object();

		// The reader the current line came from; when Console.In is replaced, reading starts
		// afresh from the new reader.
		private static TextReader reader;
		private static GamePadData current;
		private static int framesLeft;
		private static GamePadButtons previousButtons;

		/// <summary>
		/// Returns the pad state of the next frame. Only device 0 exists; any other index gets an
		/// empty state.
		/// </summary>
		public static GamePadData GetData(int deviceIndex)
		{
			if (deviceIndex != 0)
			{
				return new GamePadData();
			}
			lock (sync)
			{
				TextReader input = Console.In;
				if (!ReferenceEquals(input, reader))
				{
					reader = input;
					framesLeft = 0;
				}
				if (framesLeft == 0)
				{
					readState();
				}
				framesLeft--;

				GamePadData data = current;
				data.ButtonsDown = current.Buttons & ~previousButtons;
				data.ButtonsUp = previousButtons & ~current.Buttons;
				previousButtons = current.Buttons;
				return data;
			}
		}

		// Reads the next pad line into current and framesLeft; ends the program at end of input.
		private static void readState()
		{
			while (true)
			{
				string line = reader.ReadLine();
				if (line == null)
				{
					System.Environment.Exit(0);
				}
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
				{
					continue;
				}
				parseLine(line);
				return;
			}
		}

		private static void parseLine(string line)
		{
			string[] tokens = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			GamePadData data = new GamePadData();
			data.Buttons = parseButtons(tokens[0], line);
			int frames = 1;
			bool framesGiven = false;

			for (int i = 1; i < tokens.Length; i++)
			{
				string token = tokens[i];
				int eq = token.IndexOf('=');
				if (eq < 0)
				{
					if (framesGiven || !int.TryParse(token, NumberStyles.None, CultureInfo.InvariantCulture, out frames) || frames < 1)
					{
						throw badLine(line, "bad frame count '" + token + "'");
					}
					framesGiven = true;
					continue;
				}
				float value;
				if (!float.TryParse(token.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					throw badLine(line, "bad stick value '" + token + "'");
				}
				switch (token.Substring(0, eq).ToUpperInvariant())
				{
					case "LX": data.AnalogLeftX = value; break;
					case "LY": data.AnalogLeftY = value; break;
					case "RX": data.AnalogRightX = value; break;
					case "RY": data.AnalogRightY = value; break;
					default: throw badLine(line, "unknown stick '" + token + "'");
				}
			}
			current = data;
			framesLeft = frames;
		}

		private static GamePadButtons parseButtons(string token, string line)
		{
			GamePadButtons buttons = 0;
			if (token == "-")
			{
				return buttons;
			}
			foreach (string name in token.Split('+'))
			{
				GamePadButtons button;
				if (!buttonNames.TryGetValue(name, out button))
				{
					throw badLine(line, "unknown button '" + name + "'");
				}
				buttons |= button;
			}
			return buttons;
		}

		private static FormatException badLine(string line, string why)
		{
			return new FormatException("pad input: " + why + " in line: " + line);
		}
	}
}
