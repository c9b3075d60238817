/*
 * Checks that a new game loads what the dive needs: sounds, event definitions, actors, camps,
 * meshes and the map tiles around the start. It also checks that the loaders cope with an event
 * file and a word file written to the temp folder, that the language chosen on the title gets
 * loaded, and what the spawn map contains. Loading runs on the loader thread that Game starts, so
 * the loaded data is checked only after NewGame has entered the dive.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Marine;
using Marine.Map;
using Marine.Scene;
using Rat.Gra;
using Rat.Snd;
using Xunit;

namespace Marine.Tests
{
	public class NewGameTests
	{
		[Fact]
		public void NewGameLoadsEverythingThenAButtonEntersTheDive()
		{
			Game game = new Game();
			game.Press("Circle");
			// Eighty frames after New Game the loading screen is still running, and the language
			// is English when none was chosen.
			game.Frames(80);
			Assert.IsType<LoadScene>(game.Scene);
			Assert.Equal(LanguageID.English, Language.ID);

			game.NewGame();
			// Sound effect ids 19 to 21 and 1015 must be loaded once the dive has begun.
			for (int id = 19; id <= 21; id++)
			{
				Assert.True(SoundEffecter.IsLoaded(id));
			}
			Assert.True(SoundEffecter.IsLoaded(1015));
			Assert.True(CoreData.EventDefs.Loaded);
			Assert.Equal(44, CoreData.ActorDefs.Count);
			Assert.Equal(12, CoreData.Camps.Count);
			List<string> meshes;
			Renderer.Instance().GetMeshList(out meshes);
			Assert.Contains("Plane", meshes);
			// The tiles around the start are loaded and meshed before the dive begins.
			Assert.NotNull(CoreData.MapDefs[MapDef.XToIndex(Config.CraftStartPosX), MapDef.YToIndex(Config.CraftStartPosY)]);
			Assert.Equal(Config.CraftStartPosX, CoreData.PCraftRef.Pos.X);

			// An event file with a line that is no directive still loads.
			string events = Path.Combine(Path.GetTempPath(), "marine-events.txt");
			// The file holds a name directive, a line x that is no directive, an unknown
			// directive, and Shake; loading runs in a task with a 10 second limit, so a loader
			// that hangs fails the test instead of stalling it, and Shake must be the only step.
			File.WriteAllText(events, "@Name\nTest\nx\n@Unknown\n@Shake\n");
			EventDef defs = new EventDef();
			Assert.True(Task.Run(() => defs.LoadFromFile(events)).Wait(10000));
			Assert.Equal(StepType.Shake, Assert.Single(defs.Defs["Test"]).SType);
		}

		[Fact]
		public void TheLanguageChosenOnTheTitleIsLoaded()
		{
			// A word file with a one-character key loads whole.
			string words = Path.Combine(Path.GetTempPath(), "marine-words.txt");
			// Encoding.Unicode writes UTF-16; the text is a comment line followed by tab-separated
			// key and value pairs.
			File.WriteAllText(words, "// words\nx\ty\nkey\tvalue\n", Encoding.Unicode);
			Language.LoadFromFile(LanguageID.English, words);
			Assert.Equal("y", Language.Words["x"]);
			Assert.Equal("value", Language.Words["key"]);

			Game game = new Game();
			// These title presses must leave Japanese loaded once 80 frames have passed.
			game.Press("Down");
			game.Press("Circle");
			game.Press("Up");
			game.Press("Circle");
			game.Frames(80);
			Assert.Equal(LanguageID.Japanese, Language.ID);
			Assert.StartsWith("セーブ", Language.Words["セーブした"]);
		}

		[Fact]
		public void TheSpawnMapHoldsEveryKindOfPoint()
		{
			SpawnMap map = new SpawnMap();
			map.LoadFromFile(Config.SpawnMapFileName);
			List<SpawnArea> areas = map.Areas.SelectMany(row => row).ToList();
			// Over all areas there must be 12 camp points, one artifact point per id from 0, one
			// music point per id from 1 to BGMMaxCount, and 20 S points.
			Assert.Equal(12, areas.Sum(area => area.CPoints.Count));
			Assert.Equal(Enumerable.Range(0, Config.MaxArtifactCount), areas.SelectMany(area => area.APoints).Select(point => point.ID).OrderBy(id => id));
			Assert.Equal(Enumerable.Range(1, MarineBGM.BGMMaxCount), areas.SelectMany(area => area.MPoints).Select(point => point.ID).OrderBy(id => id));
			Assert.Equal(20, areas.Sum(area => area.SPoints.Count));
			// Unique weapon points must cover definitions 1 to 4, with at least one non-unique
			// weapon point, some current points, and 28 distinct enemy definitions.
			Assert.Equal(new[] { 1, 2, 3, 4 }, areas.SelectMany(area => area.WPoints).Where(point => point.IsUnique).Select(point => point.WeaponDefIndex).OrderBy(id => id));
			Assert.Contains(areas, area => area.WPoints.Any(point => !point.IsUnique));
			Assert.Contains(areas, area => area.CurrentPoints.Count > 0);
			Assert.Equal(28, areas.SelectMany(area => area.EPoints).Select(point => point.EnemyDefIndex).Distinct().Count());
		}
	}
}
