/*
 * Holds the state shared by the main game scenes, built with a reference to the parent GameData,
 * which CampScene reads through parentDataRef. It holds the main camera, sprite factories, shared
 * views, event flags, timers and status flags. CampScene reads and writes several of these fields
 * while the camp sequence runs.
 */
using System.Collections.Generic;
using Rat;
using Rat.Scn;
using Rat.Gra;
using Rat.Wnd;
using Rat.Inp;
using Marine.Actor;
using Marine.View;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Marine.Scene
{
	public class MainData : SceneDataBase
	{
		public GameData parentDataRef;

		public bool GoToLoad = true;

		/// <summary>
		/// The camera that CampScene zooms, follows and finally places above the craft.
		/// </summary>
		public PerspectCamera MainCamera = new PerspectCamera (70.0f, 1.7647059f, 0.1f, 3000.0f);

		public Vector3 TouchedPosToMove = new Vector3 ();
		public bool TouchedToMove = false;

		/// <summary>
		/// CampScene reads this camp's position every frame, so it must be set before that scene
		/// starts.
		/// </summary>
		public Camp EnteringCampRef;

		public SpriteFact CollSpriter = 
			new SpriteFact (128.0f, 128.0f, "Sprite/CollisionCheck.png", "CollSprite", false, 400);
		/// <summary>
		/// These lists have no code here that fills them; they sit alongside CollSpriter and the
		/// found-area sprites.
		/// </summary>
		public List<float> collSpritePoints = new List<float> ();
		
		//補助
		public List<float> foundPosXBuff = new List<float> ();
		public List<float> foundPosYBuff = new List<float> ();

		
		/// <summary>
		/// LightSpriter and FoundSpriter use the same image file but have different names and final
		/// arguments.
		/// </summary>
		public SpriteFact LightSpriter = 
			new SpriteFact (512.0f, 512.0f, "Sprite/LightBall.png", "LightSprite", false, 50);
		
		//探索エリアを消すためのSpriteFact
		public SpriteFact FoundSpriter = 
			new SpriteFact (512.0f, 512.0f, "Sprite/LightBall.png", "FoundSprite", false, 400);



		public SpriteFact VFXSpriter = 
			new SpriteFact (512.0f, 512.0f, "Sprite/VFX.png", "VFXSprite", true, 200);
		public SpriteFact VFXAddSpriter = 
			new SpriteFact (512.0f, 512.0f, "Sprite/VFX.png", "VFXAddSprite", true, 60);
		
		public Rat.Gra.SpriteFact ShadowSpriter = 
			new Rat.Gra.SpriteFact (100.0f, 100.0f, "ShadowTex", "ShadowSprite", false, 5);
		public Rat.Gra.SpriteFact Shadow2Spriter = 
			new Rat.Gra.SpriteFact (100.0f, 100.0f, "ShadowTex2", "Shadow2Sprite", false, 5);
		
		
		public List<WorldObj> Rocks = new List<WorldObj> ();
		
		/// <summary>
		/// Default 100 (written 1000 / 10). CampScene eases it to 16 on entry and sets it back to
		/// exactly this value before the scene ends.
		/// </summary>
		public float DrawDarkDistance = 1000.0f / 10.0f;
		
		//散開マップの座標、スケール設定
		public float MapShowPosCenterX = 1000.0f;
		public float MapShowPosCenterY = -1000.0f;
		public float MapShowHalfHeight = 2000.0f;


		/// <summary>
		/// Flags are keyed by string, so each distinct key makes a separate entry.
		/// </summary>
		public Dictionary<string, int> EventFlags = new Dictionary<string, int> ();
		
		public int ArtifactCapt = -1;
		
		public float CurrentBubbleTime = 0.0f;
		public float BlinkTime = 0.0f;
		public float LootFailTime = 0.0f;
		public float LastArtifactTime = 0.0f;
		
		public float CQSonarTime = 0.0f;
		public float CQSonarRotateRad = 0.0f;
		
		public EquipmentView EquipedView = null;
		/// <summary>
		/// Null until assigned elsewhere. CampScene calls BeginRecovery, HasEndedEffect and
		/// ReturnToNormal on CraftView and adds messages to NoticeView, so both must be set first.
		/// </summary>
		public CraftStatusView CraftView = null;
		public NoticeView NoticeView = null;
		
		public MusicSelectView MusicView = null;
		public bool SelectingBGM = false;

		public DetectView DetectView = null;




		public bool CampFound = false;
		public bool ScaleCapt = false;
		public bool ArtifactDetected = false;
		/// <summary>
		/// CampScene sets CampEnd to true in the same frame it returns true.
		/// </summary>
		public bool CampEnd = false;
		public bool RewardCapt = false;
		public bool CorpseCapt = false;
		public bool PlacedCapt = false;
		public bool AmmoCapt = false;
		public bool LostAll = false;
		
		//表示反映前に獲得し、追加で得たエネルギーや部品を記録する。パワーメーターが増えたときの目印に使う。
		public bool E2Found = false;
		public bool E3Found = false;
		public bool E4Found = false;
		
		public string EventPath;
		public bool TransEpilogue = false;
		public bool Denouement = false;

		public Rat.ProcTime UpdateDefsTime = new Rat.ProcTime ();
		public Rat.ProcTime UpdateActorTime = new Rat.ProcTime ();
		
		/// <summary>
		/// Only the parent reference is set here; every other field keeps its initializer.
		/// </summary>
		public MainData (GameData parentData)
		{
			parentDataRef = parentData;
		}

	}
}
