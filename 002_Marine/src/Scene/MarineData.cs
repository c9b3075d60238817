/*
 * Holds shared game state as public fields that callers read and write directly. AppData carries
 * app-wide exit and draw-wait flags; GameData links back to its AppData and adds subscene control,
 * request flags with their parameters, debug text and sprite factories, rectangle limits and
 * timing counters.
 */
namespace Marine.Scene
{
	using System.Diagnostics;
	using Rat;
	using Rat.Scn;
	using Rat.Inp;
	using Rat.Gra;
	
	public class AppData : SceneDataBase
	{
		public bool ExitApp;
		public bool WaitForDraw;
		
		public AppData()
		{
		}
	}
	
	public class GameData : SceneDataBase
	{
		public enum SubsceneType
		{
			Init, Title, Main
		}
		
		public enum Language
		{
			Japanese, English
		}
		
		/// <summary>
		/// Set by the constructor, giving game-level code access to app-level flags such as
		/// ExitApp.
		/// </summary>
		public AppData parentDataRef;
		
		//Scene
		public SubsceneType NextSubscnene;
		public bool GoBackToRoot;
		public bool LoadRecord;
		public bool MyWeaponDroped;
		public bool MyWeaponLost;
		public Language SelectedLanguage;
		
		//Misc
		public int SkipRender;
		/// <summary>
		/// Paired with TeleportOriginX and TeleportOriginY, which carry the parameters of the
		/// request.
		/// </summary>
		public bool TeleportRequested;
		public float TeleportOriginX;
		public float TeleportOriginY;
		/// <summary>
		/// Paired with the CreateWeapon type, level and two modifier fields below, which describe
		/// the weapon to create.
		/// </summary>
		public bool CreateWeaponRequested;
		public int CreateWeaponType;
		public int CreateWeaponLevel;
		public int CreateWeaponModA;
		public int CreateWeaponModALevel;
		public int CreateWeaponModB;
		public int CreateWeaponModBLevel;
		public bool CallEpilogue;
		
		//Debug
		public SpriteFact ViewSpriter = new SpriteFact(512.0f, 512.0f, "Sprite/chip00.png", "ViewSprite", true, 800);
		public TextFact AsciiWriter = new TextFact(512.0f, 512.0f, 
													"Font/Font.png", 
													"Font/CharUsage.txt", "Font/HalfWidth.txt", 16.0f, 32,
													"AsciiSprite", 
													true, 300);
		public TextFact DebugWriter = new TextFact(512.0f, 512.0f, 
													"Font/Font.png", 
													"Font/CharUsage.txt", "Font/HalfWidth.txt", 16.0f, 32,
													"DebugSprite", 
													false, 200);
		public bool DebugDenouement;
		
		public int MaxRectView;
		public int MaxRectAscii;
		public int MaxRectDebug;
		public int MaxRectTitle;
		public int MaxRectTitleAdd;
		public int MaxRectFound;
		public int MaxRectLight;
		public int MaxRectVFX;
		public int MaxRectVFXAdd;
		public int MaxRectColl;
		public int MaxRectShadow;
		public int MaxRectShadow2;
		public int MaxRectPortA;
		public int MaxRectPortB;
		public int MaxRectEpilogue;
		
		public Stopwatch Stopwatch = new Stopwatch();
		/// <summary>
		/// One ProcTime per measured phase: the whole frame, update, sprite update and render
		/// request.
		/// </summary>
		public ProcTime FrameTime = new ProcTime();
		public ProcTime UpdateTime = new ProcTime();
		public ProcTime UpdateSpriteTime = new ProcTime();
		public ProcTime RenderRequestTime = new ProcTime();
		
		public GameData(AppData parentData)
		{
			parentDataRef = parentData;
		}
		
	}
	
}
