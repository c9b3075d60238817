using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Marine;
using Marine.Gear;
using Marine.Scene;
using Rat.Gra;
using Rat.Inp;
using Rat.Scn;
using Rat.Snd;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Marine.Tests
{
	/// <summary>
	/// Runs the game in this process as AppMain joins it: the renderer, pad and loader thread are
	/// set up once by AppMain's own initialize, and each frame does what SceneProc.Run and the
	/// main loop do, in one thread. The pad script goes to the stand-in through Console.In and
	/// the sound lines it writes are caught from Console.Error.
	/// </summary>
	public class Game
	{
		public const float FrameTime = 0.033f;

		static Game()
		{
			typeof(AppMain).GetMethod("initialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			Thread loaderThread = new Thread(MarineLoader.Instance().Run);
			loaderThread.IsBackground = true;
			loaderThread.Start();
		}

		public readonly MarineGame Root = new MarineGame();
		readonly StringWriter errors = new StringWriter();

		/// <summary>
		/// A fresh root scene, with /Documents emptied first; the frames run until the title
		/// accepts input unless toTitle is false.
		/// </summary>
		public Game(bool toTitle = true)
		{
			foreach (string file in Directory.GetFiles("/Documents"))
			{
				File.Delete(file);
			}
			// A fresh program has no music playing yet.
			MusicPlayer.Dispose();
			Console.SetError(errors);
			Pad("");
			Root.Initialize(new AppData());
			if (toTitle)
			{
				Frames(10);
				// Skips the logos and the menu's intro effects.
				Press("Circle");
				Frames(20);
				Press("Circle");
				Frames(5);
			}
		}

		/// <summary>
		/// The pad script that the next frames read; its last state is held for good.
		/// </summary>
		public void Pad(string script)
		{
			Console.SetIn(new StringReader(script + "\n- 100000000\n"));
		}

		public void Press(string buttons)
		{
			Pad(buttons + " 1");
			Frames(1);
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				GPad.Instance().Update(FrameTime);
				bool drawEnable;
				bool waitForDraw;
				Root.Update(out drawEnable, out waitForDraw, FrameTime);
				if (drawEnable)
				{
					Renderer.Instance().BeginNewRenderRequest();
					Root.AddRenderRequest();
					Renderer.Instance().EndNewRenderRequest();
				}
				Renderer.Instance().UpdateLoad();
				Renderer.Instance().Render();
				SoundEffecter.Update();
			}
		}

		/// <summary>
		/// From the title's New Game through the loading screen into the dive; a button is
		/// pressed every frame, so the loading screen is left as soon as it allows. The events
		/// that start the dive are read through with Circle until a dive frame starts none.
		/// </summary>
		public void NewGame()
		{
			Press("Circle");
			for (int i = 0; i < 2000 && Scene.GetType() != typeof(MarineMain); i++)
			{
				Press(i % 2 == 0 ? "Square" : "-");
			}
			Assert.IsType<MarineMain>(Scene);
			bool started = true;
			for (int i = 0; i < 1000 && started; i++)
			{
				if (Scene is EventScene)
				{
					Press(i % 2 == 0 ? (MarineInput.CircleIsEnter ? "Circle" : "Cross") : "-");
				}
				else
				{
					Frames(1);
					started = Scene is EventScene;
				}
			}
			Assert.IsType<MarineMain>(Scene);
		}

		/// <summary>
		/// A new game's dive with every event marked seen, its output so far taken.
		/// </summary>
		public static Game QuietDive()
		{
			Game game = new Game();
			game.NewGame();
			game.Quiet();
			// NewGame's last frame may hold a button.
			game.Frames(1);
			game.TakeOutput();
			return game;
		}

		/// <summary>
		/// Puts a weapon of the type into slot 0 and equips it, its clip full, with room in the
		/// load for its ammo.
		/// </summary>
		public static void Equip(WeaponType type, int ammo)
		{
			CoreData.Inventory.SetWeapon(0, true, Origin.Generic, type, 0, ammo, 20, 50, 0,
				new[] { Modifier.None, Modifier.None }, new[] { 0, 0 }, false, false);
			CoreData.Inventory.EquipWeapon(0, 0);
			CoreData.Inventory.SetO2(200);
		}

		/// <summary>
		/// The dive's data, while the dive or one of its sub-scenes runs.
		/// </summary>
		public MainData MainData
		{
			get { return (MainData)typeof(MarineMain).GetField("mainData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Scene); }
		}

		/// <summary>
		/// Marks every event as seen, so that none starts while a test looks at something else.
		/// </summary>
		public void Quiet()
		{
			foreach (FieldInfo field in typeof(EventDef).GetFields())
			{
				if (field.IsLiteral)
				{
					MainData.EventFlags[(string)field.GetValue(null)] = 1;
				}
			}
		}

		/// <summary>
		/// The innermost scene that runs now.
		/// </summary>
		public IScene Scene
		{
			get
			{
				PropertyInfo sub = typeof(SceneBase).GetProperty("SubScene", BindingFlags.NonPublic | BindingFlags.Instance);
				IScene scene = Root;
				while (sub.GetValue(scene) != null)
				{
					scene = (IScene)sub.GetValue(scene);
				}
				return scene;
			}
		}

		/// <summary>
		/// Everything the stand-in wrote to standard error since the last call.
		/// </summary>
		public string TakeOutput()
		{
			string text = errors.ToString();
			errors.GetStringBuilder().Clear();
			return text;
		}
	}
}
