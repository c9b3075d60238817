/*
 * Checks boot and title behaviour through the Game harness and through the built program: which
 * sounds load, the title music, when the cursor starts responding, cursor movement without a
 * record, and that a record's enter button is applied only with a matching checksum. Sound and
 * music show up as "sound:" and "bgm:" lines taken from the game output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Marine;
using Marine.Scene;
using Rat.Snd;
using Xunit;

namespace Marine.Tests
{
	public class TitleTests
	{
		const string SelectSound = "sound: /Application/Data/SE/belviria_select_modified_22k16mono.wav";
		const string ApplySound = "sound: /Application/Data/SE/belviria_apply_modified_22k16mono.wav";

		/// <summary>
		/// The layout matches what RecordTests builds: a 4-byte checksum, then the body as UTF-16.
		/// </summary>
		static void writeRecord(string text, int checkSum)
		{
			byte[] body = Encoding.Unicode.GetBytes(text);
			using (FileStream fs = File.Create("/Documents/Record.txt"))
			{
				fs.Write(BitConverter.GetBytes(checkSum), 0, 4);
				fs.Write(body, 0, body.Length);
			}
		}

		[Fact]
		public void BootLoadsTheMenuSoundsThenPlaysTheTitleMusic()
		{
			Game game = new Game(false);
			game.Frames(12);
			// The loop checks the nine effect IDs from 10 to 18 inclusive.
			for (int id = 10; id <= 18; id++)
			{
				Assert.True(SoundEffecter.IsLoaded(id));
			}
			Assert.IsType<TitleScene>(game.Scene);
			Assert.Contains("bgm: /Application/Data/Music/underwater_mood_dense.mp3", game.TakeOutput());
		}

		[Fact]
		public void TheCursorWaitsForTheLogosUnlessTheyAreSkipped()
		{
			Game game = new Game(false);
			game.Frames(12);
			// Before the logos finish, Down moves nothing and so plays no select sound.
			game.Press("Down");
			Assert.DoesNotContain(SelectSound, game.TakeOutput());
			game.Press("Cross");
			game.Frames(20);
			// After Cross, 20 frames and Start, the same Down does play it.
			game.Press("Start");
			game.Press("Down");
			Assert.Contains(SelectSound, game.TakeOutput());
		}

		[Fact]
		public void WithoutARecordTheCursorSkipsContinue()
		{
			Game game = new Game();
			// Starting from true lets the check after Circle show that the enter-button row
			// switched it.
			MarineInput.CircleIsEnter = true;
			// From New Game, Up passes over Continue to the enter-button row.
			game.Press("Up");
			game.Press("Circle");
			Assert.False(MarineInput.CircleIsEnter);
			string output = game.TakeOutput();
			Assert.Contains(SelectSound, output);
			Assert.Contains(ApplySound, output);
		}

		[Fact]
		public void TheRecordGivesTheEnterButtonOnlyWithAGoodCheckSum()
		{
			string text = "<Language> Index:0\n<EnterButton> Index:1\n";
			Game good = new Game(false);
			writeRecord(text, CoreData.GetRecordCheckSum(text));
			good.Frames(12);
			Assert.False(MarineInput.CircleIsEnter);

			Game bad = new Game(false);
			writeRecord(text, CoreData.GetRecordCheckSum(text) + 1);
			bad.Frames(12);
			// The second game ends with Circle as enter, so the off-by-one record's EnterButton
			// Index:1 was not applied.
			Assert.True(MarineInput.CircleIsEnter);
		}

		[Fact]
		public void TheProgramEndsWithTheEndOfThePadScript()
		{
			// The built assembly runs under dotnet, reads its pad script from standard input and
			// writes its output lines to standard error.
			ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(AppMain).Assembly.Location);
			start.RedirectStandardInput = true;
			start.RedirectStandardError = true;
			start.RedirectStandardOutput = true;
			using (Process process = Process.Start(start))
			{
				process.StandardInput.Write("- 30\n");
				// Closing standard input ends the one-line script, which holds 30 frames with no
				// buttons pressed.
				process.StandardInput.Close();
				// Standard error is read to the end before waiting, so the child cannot stall on a
				// full pipe.
				string errors = process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
				Assert.Contains("bgm: /Application/Data/Music/underwater_mood_dense.mp3", errors);
			}
		}
	}
}
