/*
 * Drives a loading screen that, on each update, takes at most one step of asset loading (sound
 * effects, shaders, event text, collision, spawn data and placed pickups) and fills a progress bar
 * by counting finished items against the total. Character models are read only once every earlier
 * item counts as finished, and then only one file per update. A single local `progress` flag keeps
 * each call to one step: every stage checks it before doing work and sets it afterwards. LoadData
 * holds the state that must persist between calls, notably the per-shader bookkeeping. Once the
 * counts match and a pad button is triggered, the scene clears the main data's load request and
 * reports completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;

using System.IO;

using Rat.Scn;
using Rat.Gra;
using Rat.Inp;
using Rat.Wnd;
using Rat.Snd;
using Marine.View;

using ShaderID = Rat.Gra.Renderer.ShaderID;

namespace Marine.Scene
{
	//-------------------
	// シーンのデータ
	//-------------------
	public class LoadData : SceneDataBase
	{
		/// <summary>
		/// Parent scene data; LoadScene also reaches the game data and application data through it.
		/// </summary>
		public MainData parentDataRef;//親データ

		//ビュー
		public LoadMapView LoadView = new LoadMapView();

		/// <summary>
		/// Holds, for each shader, whether it is known to be loaded. An entry is added the first
		/// time the shader loop meets that ID and turns true once the renderer reports the shader
		/// as loaded, so this state carries across update calls.
		/// </summary>
		public Dictionary< ShaderID, bool > LoadedShader = new Dictionary< ShaderID, bool >();

		//-------------------------
		// コンストラクタ
		//-------------------------
		public LoadData( MainData parentData )
		{
			parentDataRef = parentData;
		}
	}

	public class LoadScene : MarineMain
	{
		//シーンのデータ
		protected LoadData loadData;

		public LoadScene()
		{
		}

		/// <summary>
		/// parentData must be a MainData. The scene then follows each parentDataRef from MainData
		/// to GameData to the application data, so that whole chain must be set before this scene
		/// starts.
		/// </summary>
		protected override void initializeImpl( Object parentData )
		{
			loadData = new LoadData( (MainData)parentData );
			this.mainData = loadData.parentDataRef;
			this.gameData = mainData.parentDataRef;
			this.appData = gameData.parentDataRef;

			// Registers the game's shared ViewSpriter, the loading view and the main data's notice
			// view with this scene.
			spriterList.Add( this.gameData.ViewSpriter );

			this.viewList.Add( loadData.LoadView );
			this.viewList.Add( mainData.NoticeView );
			GC.Collect();
		}

		/// <summary>
		/// Called repeatedly and returns true only on the call that finishes the scene. pro_amount
		/// and pro_all start from zero on every call, so the bar shows the state at that call and
		/// nothing carries over between calls.
		/// </summary>
		protected override bool updateImplMarine( float subTime )
		{
			bool progress = false;

			int pro_amount = 0;//読み込み量
			int pro_all = 0;//全体

			//-------------------------
			//コリジョンの読み込み
			if( CoreData.CollDef.Ref == null )
			{
				// The collision map is created on the first call. Its loading then advances one
				// step at a time further down, through UpdateLoading.
				CoreData.CollDef.Ref = new MapColl();
			}

			int loadRead, loadAll;
			// Collision progress is read before this call's UpdateLoading step, so the bar trails
			// the collision work by one call.
			CoreData.CollDef.Ref.GetLoadProgress( out loadRead, out loadAll );
			pro_amount += loadRead;
			pro_all += loadAll;

			//-------------------------
			//SEの読み込み
			for( int seIndex2 = 0; seIndex2 < 100; seIndex2 ++ )
			{
				// The sound effects form a 25-entry table indexed by the loop counter. At index 25
				// no entry matches, seCore stays -1 and the loop breaks, so the bound of 100 is
				// never reached. The number in seCore is the key passed to SoundEffecter.
				int seCore = -1;
				string seFileName = "";

				if( seIndex2 == 0 )
				{
					seCore = 19;
					seFileName = "SE/jingle_logo_001_22k16mono.wav";
				}
				if( seIndex2 == 1 )
				{
					seCore = 101;
					seFileName = "SE/explosion_medium_distant-001_22k16mono.wav";
				}
				if( seIndex2 == 2 )
				{
					seCore = 102;
					seFileName = "SE/impact_hollow_metal_body_hit-001_pitch_echo_22k16mono.wav";
				}
				if( seIndex2 == 3 )
				{
					seCore = 201;
					seFileName = "SE/liquid_water_synthetic_boiling-001_shortenA_22k16mono.wav";
				}
				if( seIndex2 == 4 )
				{
					seCore = 202;
					seFileName = "SE/liquid_water_synthetic_boiling-001_shortenB_22k16mono.wav";
				}
				if( seIndex2 == 5 )
				{
					seCore = 203;
					seFileName = "SE/liquid_water_synthetic_boiling-001_shortenC_22k16mono.wav";
				}
				if( seIndex2 == 6 )
				{
					seCore = 204;
					seFileName = "SE/mechanical_machine_spring_slow-001_pitch_22k16mono.wav";
				}
				if( seIndex2 == 7 )
				{
					seCore = 205;
					seFileName = "SE/liquid_water_synthetic_boiling-002_shorten_22k16mono.wav";
				}
				if( seIndex2 == 8 )
				{
					seCore = 1001;
					seFileName = "SE/footstep_giant-001_pitch_22k16mono.wav";
				}
				if( seIndex2 == 9 )
				{
					seCore = 1002;
					seFileName = "SE/alarm_warning-011_22k16mono.wav";
				}
				if( seIndex2 == 10 )
				{
					seCore = 1003;
					seFileName = "SE/noise_digital-001_shorten_22k16mono.wav";
				}
				if( seIndex2 == 11 )
				{
					seCore = 1004;
					seFileName = "SE/hit_effect_heavy-001_pitch_echo_22k16mono.wav";
				}
				if( seIndex2 == 12 )
				{
					seCore = 1005;
					seFileName = "SE/metal36_b_pitch_22k16mono.wav";
				}
				if( seIndex2 == 13 )
				{
					seCore = 1006;
					seFileName = "SE/explosion_medium_distant-003_22k16mono.wav";
				}
				if( seIndex2 == 14 )
				{
					seCore = 1007;
					seFileName = "SE/monster_zombie_idle-005_echo_22k16mono.wav";
				}
				if( seIndex2 == 15 )
				{
					seCore = 1008;
					seFileName = "SE/alarm_warning-001_shorten_22k16mono.wav";
				}
				if( seIndex2 == 16 )
				{
					seCore = 1009;
					seFileName = "SE/alarm_warning-003_shorten_22k16mono.wav";
				}
				if( seIndex2 == 17 )
				{
					seCore = 1010;
					seFileName = "SE/beep_notification-007_1sec_22k16mono.wav";
				}
				if( seIndex2 == 18 )
				{
					seCore = 1011;
					seFileName = "SE/beep_notification-007_1p5sec_22k16mono.wav";
				}
				if( seIndex2 == 19 )
				{
					seCore = 1012;
					seFileName = "SE/beep_notification-007_2sec_22k16mono.wav";
				}
				if( seIndex2 == 20 )
				{
					seCore = 1013;
					seFileName = "SE/beep_notification-007_3sec_22k16mono.wav";
				}
				if( seIndex2 == 21 )
				{
					seCore = 1014;
					seFileName = "SE/beep_notification-007_4sec_22k16mono.wav";
				}
				if( seIndex2 == 22 )
				{
					seCore = 1015;
					seFileName = "SE/impact_hollow_metal_heavy_stone_hit-001_reverb_22k16mono.wav";
				}
				if( seIndex2 == 23 )
				{
					seCore = 20;
					seFileName = "SE/el-sound02_normalize_22k16mono.wav";
				}
				if( seIndex2 == 24 )
				{
					seCore = 21;
					seFileName = "SE/one04_normalize_22k16mono.wav";
				}

				if( seCore <= -1 )break;

				// Only the first unloaded effect is loaded on each call. Every other unloaded
				// effect adds to pro_all but not to pro_amount. An effect counts as done on the
				// same call that requests its load.
				if( SoundEffecter.IsLoaded( seCore ) == false )
				{
					if( progress == false )
					{
						SoundEffecter.LoadSound( seCore, seFileName );
						pro_amount ++;
						progress = true;
					}
				}
				else
				{
					pro_amount ++;
				}
				pro_all ++;
			}

			//シェーダー
			bool isShaderLoaded = false;
			// Entries end at index 8 and the loop breaks at 9. Index 3 maps to VColor, the same
			// shader used as the default.
			for( int shaderIndex = 0; shaderIndex <= 9; shaderIndex ++ )
			{
				// Maps the loop index to a shader ID. Nine shaders in all add to pro_all.
				ShaderID shaderID = ShaderID.VColor;
				if( shaderIndex == 0 ) shaderID = ShaderID.Skin;
				if( shaderIndex == 1 ) shaderID = ShaderID.SkinColor;
				if( shaderIndex == 2 ) shaderID = ShaderID.SkinFill;
				if( shaderIndex == 3 ) shaderID = ShaderID.VColor;
				if( shaderIndex == 4 ) shaderID = ShaderID.Simple;
				if( shaderIndex == 5 ) shaderID = ShaderID.SpriteFill;
				if( shaderIndex == 6 ) shaderID = ShaderID.Sprite;
				if( shaderIndex == 7 ) shaderID = ShaderID.SpriteColor;
				if( shaderIndex == 8 ) shaderID = ShaderID.SpriteMaineShadow;
				if( shaderIndex > 8 ) break;

				// The first time a shader is met, its entry is seeded with the renderer's current
				// state.
				if( loadData.LoadedShader.ContainsKey( shaderID ) == false )
				{
					loadData.LoadedShader.Add( shaderID, false );

					if( Renderer.Instance().IsLoadedShader( shaderID ) )
					{
						loadData.LoadedShader[ shaderID ] = true;
					}
				}

				if( loadData.LoadedShader[ shaderID ] == false )
				{
					// isShaderLoaded limits the work on each call to the first shader still marked
					// false, whether it is loaded here or found to be finished. A shader whose
					// load is requested is not counted on that call; on a later call the renderer
					// reports it loaded, its entry turns true and it counts. Example: if Skin and
					// SkinColor both start unloaded and no earlier step runs, call 1 requests Skin
					// (0 of 9 counted). Call 2 counts Skin but skips SkinColor, because
					// isShaderLoaded is now set. Call 3 requests SkinColor.
					if( isShaderLoaded == false )
					{
						if( Renderer.Instance().IsLoadedShader( shaderID ) == false )
						{
							if( progress == false )
							{
								Renderer.Instance().LoadShader( shaderID );
								progress = true;
							}
						}
						else
						{
							loadData.LoadedShader[ shaderID ] = true;
							pro_amount ++;
						}
						isShaderLoaded = true;
					}
				}
				else
				{
					pro_amount ++;
				}
				pro_all ++;
			}

			//-------------------------
			//Ｉｖｅｎｔの読み込み
			if( CoreData.EventDefs.Loaded == false )
			{
				if( progress == false )
				{
					// The event text depends on the selected language: Japanese reads
					// EventJapanese.txt and any other language reads the English file. The events
					// count as done on the call that reads them.
					if( gameData.SelectedLanguage == GameData.Language.Japanese )
					{
						CoreData.EventDefs.LoadFromFile( "World/EventJapanese.txt" );
					}
					else
					{
						CoreData.EventDefs.LoadFromFile( "World/EventEnglish.txt" );
					}
					pro_amount ++;
					progress = true;
				}
			}
			else
			{
				pro_amount ++;
			}
			pro_all ++;

			//感知判定の作成
			if( CoreData.CollDef.Ref.IsLoadCompleted()==false && progress==false )
			{
				// The collision data is built step by step, one UpdateLoading per call. A step
				// runs only on calls where the sound, shader and event stages took no step.
				CoreData.CollDef.Ref.UpdateLoading();
				progress = true;
			}

			//-------------------------
			//スポーンデータの読み込み
			if( CoreData.SpawnDef.Loaded == false )
			{
				if( progress == false )
				{
					// Spawn data has to be loaded before placement, because updateSpawnPlacing
					// does nothing until SpawnDef.Loaded is set.
					this.updateLoadSpawn( subTime );
					pro_amount ++;
					progress = true;
				}
			}
			else
			{
				pro_amount ++;
			}
			pro_all ++;

			// Placement counts as finished once Camps is non-empty. It runs on the first call
			// where no earlier step took place, which is at the earliest the call after the spawn
			// file was read.
			if( CoreData.Camps.Count == 0 )
			{
				//-------------------------
				//取得ポイントやキャンプの配置データの読み込み
				//感知はしない
				if( progress == false )
				{
					{
						this.updateSpawnPlacing( subTime );
						pro_amount ++;
						progress = true;
					}
				}
			}
			else
			{
				pro_amount ++;
			}
			pro_all ++;

			//-------------------------
			//キャラクタの読み込み
			int read, all;
			bool execLoad = false;
			// execLoad is true only when every item counted so far is finished, including the
			// collision count. Character models are therefore read strictly after sounds, shaders,
			// events, spawn data and placement.
			if( pro_amount == pro_all )execLoad = true;
			// Character counts are added even when execLoad is false, so the bar's total includes
			// every model entry from the very first call.
			updateLoadCharactors( out read, out all, execLoad, subTime );
			pro_amount += read;
			pro_all += all;

			//-------------------------
			//各defの更新
			int read2 = 0;
			int all2 = 0;
			// Adds whatever finished and total counts updateDefsInner reports to the bar.
			updateDefsInner( out read2, out all2 );
			pro_amount += read2;
			pro_all += all2;

			//-------------------------

			//プログレスバーの作成
			loadData.LoadView.SetProgress( pro_amount, pro_all );

			//-------------------------
			//次のシーンに進むための入力判定
			//全表示中のみ
			bool inputted = false;
			// A trigger on any of the listed pad buttons counts as the confirm input. It is read
			// on every call.
			if( GPad.Instance().CheckTrigCircle() ) inputted = true;
			if( GPad.Instance().CheckTrigCross() ) inputted = true;
			if( GPad.Instance().CheckTrigTriangle() ) inputted = true;
			if( GPad.Instance().CheckTrigSquare() ) inputted = true;
			if( GPad.Instance().CheckTrigSquare() ) inputted = true;
			if( GPad.Instance().CheckTrigLeft() ) inputted = true;
			if( GPad.Instance().CheckTrigRight() ) inputted = true;
			if( GPad.Instance().CheckTrigDown() ) inputted = true;
			if( GPad.Instance().CheckTrigUp() ) inputted = true;
			if( GPad.Instance().CheckTrigL() ) inputted = true;
			if( GPad.Instance().CheckTrigR() ) inputted = true;
			if( GPad.Instance().CheckTrigSelect() ) inputted = true;
			if( GPad.Instance().CheckTrigStart() ) inputted = true;

			// The scene ends only on a call where the bar is full and a button was triggered. A
			// press made before loading finishes does nothing and is not remembered.
			if( pro_amount == pro_all )
			{
				if( inputted )
				{
					mainData.GoToLoad = false;
					gameData.SkipRender = 1;
					GC.Collect();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// スポナークラスの読み込み
		/// </summary>
		protected bool updateLoadSpawn( float subTime )
		{
			// Reads the spawn definition file if it is not already loaded, and returns true in
			// either case.
			if( CoreData.SpawnDef.Loaded == false )
			{
				CoreData.SpawnDef.LoadFromFile( "World/dispo01.txt" );
			}
			return true;
		}

		/// <summary>
		/// 配置、感知判定
		/// </summary>
		protected bool updateSpawnPlacing( float subTime )
		{
			// Turns every point in the loaded spawn definition into an inactive actor at the
			// point's X and Y, with Z set to 0. It walks each area and each map inside it: C
			// points become camps, W points weapon drops, S points scales, A points artifacts and
			// M points music discs. Nothing is created if SpawnDef is not loaded. Each call
			// appends to the lists, and the caller runs it only while Camps is empty.
			if( CoreData.SpawnDef.Loaded )
			{
				for( int areaIndex = 0; areaIndex < CoreData.SpawnDef.Areas.Count; areaIndex ++ )
				{
					for( int mapIndex = 0; mapIndex < CoreData.SpawnDef.Areas[ areaIndex ].Count; mapIndex ++ )
					{
						for( int index = 0; index < CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].CPoints.Count; index ++ )
						{
							Marine.Actor.Camp newActor = new Marine.Actor.Camp( CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].CPoints[ index ].ID );
							newActor.Pos.X = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].CPoints[ index ].PosX;
							newActor.Pos.Y = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].CPoints[ index ].PosY;
							newActor.Pos.Z = 0.0f;
							newActor.Active = false;
							CoreData.Camps.Add( newActor );
						}

						for( int index = 0; index < CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints.Count; index ++ )
						{
							// A weapon drop is created only if PlacedStat has no entry for this
							// point's ID or holds 0 for it.
							int findID = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].ID;

							if( CoreData.PlacedStat.ContainsKey( findID ) == false || CoreData.PlacedStat[ findID ] == 0 )
							{
								float wposx = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].PosX;
								float wposy = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].PosY;
								int wGuns;
								// The weapon level and the gun count both come from the point's
								// map position.
								int wLevel = Marine.Config.GetWeaponLevelOnMap( out wGuns, wposx, wposy );

								Marine.Gear.WeaponType newType = Gear.WeaponType.Burst;
								// The weapon type comes from the truncated |y| mod 5 and the
								// modifier from the truncated |x| mod 5. Example: x = 12.7 and y =
								// -8.3 give 8 mod 5 = 3, which is Mine, and 12 mod 5 = 2, which is
								// LongRange. The Mine rule below then turns LongRange into
								// WeightSaved, and moodIndex becomes 8 mod 3 = 2.
								if( (int)Math.Abs( wposy ) % 5 == 0 ) newType = Gear.WeaponType.Burst;
								if( (int)Math.Abs( wposy ) % 5 == 1 ) newType = Gear.WeaponType.Explosive;
								if( (int)Math.Abs( wposy ) % 5 == 2 ) newType = Gear.WeaponType.Homing;
								if( (int)Math.Abs( wposy ) % 5 == 3 ) newType = Gear.WeaponType.Mine;
								if( (int)Math.Abs( wposy ) % 5 == 4 ) newType = Gear.WeaponType.Spread;

								Gear.Modifier newMod = Gear.Modifier.None;
								if( (int)Math.Abs( wposx ) % 5 == 0 ) newMod = Gear.Modifier.HighRate;
								if( (int)Math.Abs( wposx ) % 5 == 1 ) newMod = Gear.Modifier.HighSpeed;
								if( (int)Math.Abs( wposx ) % 5 == 2 ) newMod = Gear.Modifier.LongRange;
								if( (int)Math.Abs( wposx ) % 5 == 3 ) newMod = Gear.Modifier.Tranquil;
								if( (int)Math.Abs( wposx ) % 5 == 4 ) newMod = Gear.Modifier.WeightSaved;

								// A mine never keeps HighSpeed or LongRange; these become Tranquil
								// and WeightSaved respectively.
								if( newType == Gear.WeaponType.Mine )
								{
									if( newMod == Gear.Modifier.HighSpeed )
										newMod = Gear.Modifier.Tranquil;
									if( newMod == Gear.Modifier.LongRange )
										newMod = Gear.Modifier.WeightSaved;
								}

								int moodIndex = (int)Math.Abs( wposy ) % 3;

								//ジェネリック
								int mod_hr=20;
								int mod_hs=40;
								int mod_lr=60;
								// The generic parameters are fetched by weapon type and by the
								// mood index, which is 0 to 2.
								Gear.Weapon.GetGenericParams( out mod_hr, out mod_hs, out mod_lr, newType, moodIndex );

								Gear.Weapon newWeapon = new Gear.Weapon(
									Marine.Gear.Origin.Generic,
									newType,
									wLevel,
									mod_hr,//HighRate,
									mod_hs,//HighSpeed,
									mod_lr,//LongRange,
									0,//Unique,
									newMod,//modifier
									wGuns,
									false,
									true );

								// Unique points replace the generic weapon. Each WeaponDefIndex
								// from 1 to 4 selects a fixed type, two modifiers with limits and
								// fixed parameters. The weapon is built at level 2 with that index
								// passed as its Unique argument. For any other index the generic
								// type and parameters are kept, and the modifier arrays keep their
								// default entries.
								if( CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].IsUnique )
								{
									Gear.Modifier[] modifiers = new Marine.Gear.Modifier[2];
									int[] modLimit = new int[2];

									if( CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].WeaponDefIndex == 1 )
									{
										newType = Gear.WeaponType.Burst;
										modifiers[ 0 ] = Gear.Modifier.Tranquil;
										modifiers[ 1 ] = Gear.Modifier.LongRange;
										modLimit[ 0 ] = 1;
										modLimit[ 1 ] = 1;

										mod_hr=20;
										mod_hs=20;
										mod_lr=50;
									}
									if( CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].WeaponDefIndex == 2 )
									{
										newType = Gear.WeaponType.Homing;
										modifiers[ 0 ] = Gear.Modifier.HighRate;
										modifiers[ 1 ] = Gear.Modifier.HighSpeed;
										modLimit[ 0 ] = 1;
										modLimit[ 1 ] = 1;

										mod_hr=10;
										mod_hs=10;
										mod_lr=70;
									}
									if( CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].WeaponDefIndex == 3 )
									{
										newType = Gear.WeaponType.Explosive;
										modifiers[ 0 ] = Gear.Modifier.HighSpeed;
										modifiers[ 1 ] = Gear.Modifier.Tranquil;
										modLimit[ 0 ] = 2;
										modLimit[ 1 ] = 0;

										mod_hr=3;
										mod_hs=3;
										mod_lr=70;
									}
									if( CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].WeaponDefIndex == 4 )
									{
										newType = Gear.WeaponType.Spread;
										modifiers[ 0 ] = Gear.Modifier.LongRange;
										modifiers[ 1 ] = Gear.Modifier.HighRate;
										modLimit[ 0 ] = 2;
										modLimit[ 1 ] = 0;

										mod_hr=10;
										mod_hs=10;
										mod_lr=100;
									}

									//ユニーク
									newWeapon = new Gear.Weapon(
										Marine.Gear.Origin.Unique,
										newType,
										2,//Level,
										mod_hr,//HighRate,
										mod_hs,//HighSpeed,
										mod_lr,//LongRange,
										CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].WeaponDefIndex ,//Unique,
										modifiers,
										modLimit,
										false,
										true );
								}

								newWeapon.SetNew( true );

								// The drop reuses the point's ID and uses the Infinit stay type.
								Marine.Actor.DropWeapon newDropWeapon = new Marine.Actor.DropWeapon(
									CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].ID, Marine.Actor.DropStayType.Infinit, newWeapon );
								newDropWeapon.Pos.X = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].PosX;
								newDropWeapon.Pos.Y = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].WPoints[ index ].PosY;
								newDropWeapon.Pos.Z = 0.0f;
								newDropWeapon.Active = false;

								CoreData.Drops.Add( newDropWeapon );
							}
						}

						for( int index = 0; index < CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].SPoints.Count; index ++ )
						{
							int findID = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].SPoints[ index ].ID;

							Marine.Actor.Scale newScale = new Marine.Actor.Scale( findID );
							newScale.Pos.X = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].SPoints[ index ].PosX;
							newScale.Pos.Y = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].SPoints[ index ].PosY;
							newScale.Pos.Z = 0.0f;
							newScale.Active = false;

							CoreData.Scales.Add( newScale );
						}

						for( int index = 0; index < CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].APoints.Count; index ++ )
						{
							int findID = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].APoints[ index ].ID;

							Marine.Actor.Artifact newArtifact = new Marine.Actor.Artifact( findID );
							newArtifact.Pos.X = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].APoints[ index ].PosX;
							newArtifact.Pos.Y = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].APoints[ index ].PosY;
							newArtifact.Pos.Z = 0.0f;
							newArtifact.Active = false;

							CoreData.Artifacts.Add( newArtifact );
						}

						for( int index = 0; index < CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].MPoints.Count; index ++ )
						{
							int findID = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].MPoints[ index ].ID;

							Marine.Actor.MusicDisc newMusicDisc = new Marine.Actor.MusicDisc( findID );
							newMusicDisc.Pos.X = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].MPoints[ index ].PosX;
							newMusicDisc.Pos.Y = CoreData.SpawnDef.Areas[ areaIndex ][ mapIndex ].MPoints[ index ].PosY;
							newMusicDisc.Pos.Z = 0.0f;
							newMusicDisc.Active = false;

							CoreData.MusicDiscs.Add( newMusicDisc );
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Scans the 49-entry model table and counts every entry in amount. An entry also counts in
		/// loaded when its actor definition exists and all its drawable meshes are in the
		/// renderer's mesh list. Repeated files (at01 four times, uni_arm three times) count once
		/// per entry, so a single load completes all of their entries together. The first file with
		/// no definition is remembered; if execLoad is set, that file is parsed and registered with
		/// its missing meshes, one file per call. A model read on this call is counted on the next
		/// call.
		/// </summary>
		protected bool updateLoadCharactors( out int loaded, out int amount, bool execLoad, float subTime )
		{
			loaded = 0;
			amount = 0;
			bool progress = false;

			MusicPlayer.SetBGMVolume( 0.4f );

			string loadFailes = "";
			float mesPosX = 0.0f, mesPosY = 0.0f, mesPosZ = 0.0f;
			ShaderID shaderID = ShaderID.Skin;

			//-------------------------
			//キャラクタの読み込み
			for( int index = 0; index < 100; index ++ )
			{
				// Entries 0 to 47 use the Skin shader, and entry 48, the only one under Map/, uses
				// Simple. Index 49 has no file name, which ends the loop. The mesh offsets stay at
				// zero for every entry.
				string fileName = "";
				float mesPos_X = 0.0f, mesPos_Y = 0.0f, mesPos_Z = 0.0f;
				ShaderID sd = ShaderID.Skin;

				if( index == 0 ){ fileName = "Actor/player.txt"; }
				if( index == 1 ){ fileName = "Actor/save.txt"; }
				if( index == 2 ){ fileName = "Actor/storybord.txt"; }
				if( index == 3 ){ fileName = "Actor/healthicon.txt"; }
				if( index == 4 ){ fileName = "Actor/musicicon.txt"; }
				if( index == 5 ){ fileName = "Actor/bullet01.txt"; }
				if( index == 6 ){ fileName = "Actor/bullet02.txt"; }
				if( index == 7 ){ fileName = "Actor/bullet03.txt"; }
				if( index == 8 ){ fileName = "Actor/bullet04.txt"; }
				if( index == 9 ){ fileName = "Actor/bullet05.txt"; }
				if( index == 10 ){ fileName = "Actor/o2obj.txt"; }
				if( index == 11 ){ fileName = "Actor/treasurebox01.txt"; }
				if( index == 12 ){ fileName = "Actor/plate01.txt"; }
				if( index == 13 ){ fileName = "Actor/plate02.txt"; }
				if( index == 14 ){ fileName = "Actor/plate03.txt"; }
				if( index == 15 ){ fileName = "Actor/plate04.txt"; }
				if( index == 16 ){ fileName = "Actor/plate05.txt"; }
				if( index == 17 ){ fileName = "Actor/at01.txt"; }
				if( index == 18 ){ fileName = "Actor/at01.txt"; }
				if( index == 19 ){ fileName = "Actor/at01.txt"; }
				if( index == 20 ){ fileName = "Actor/at01.txt"; }
				if( index == 21 ){ fileName = "Actor/at02.txt"; }
				if( index == 22 ){ fileName = "Actor/manta.txt"; }
				if( index == 23 ){ fileName = "Actor/nautilus.txt"; }
				if( index == 24 ){ fileName = "Actor/uni.txt"; }
				if( index == 25 ){ fileName = "Actor/uni_arm.txt"; }
				if( index == 26 ){ fileName = "Actor/ebi.txt"; }
				if( index == 27 ){ fileName = "Actor/maguro.txt"; }
				if( index == 28 ){ fileName = "Actor/emeth.txt"; }
				if( index == 29 ){ fileName = "Actor/flyemeth.txt"; }
				if( index == 30 ){ fileName = "Actor/floatblock.txt"; }
				if( index == 31 ){ fileName = "Actor/uni_arm.txt"; }
				if( index == 32 ){ fileName = "Actor/roteblock.txt"; }
				if( index == 33 ){ fileName = "Actor/layball.txt"; }
				if( index == 34 ){ fileName = "Actor/uni_arm.txt"; }
				if( index == 35 ){ fileName = "Actor/bit.txt"; }
				if( index == 36 ){ fileName = "Actor/surarin.txt"; }
				if( index == 37 ){ fileName = "Actor/bombox.txt"; }
				if( index == 38 ){ fileName = "Actor/tobisura.txt"; }
				if( index == 39 ){ fileName = "Actor/miniroboMgun.txt"; }
				if( index == 40 ){ fileName = "Actor/miniroboRocket.txt"; }
				if( index == 41 ){ fileName = "Actor/miniroboBuzzca.txt"; }
				if( index == 42 ){ fileName = "Actor/wani.txt"; }
				if( index == 43 ){ fileName = "Actor/flowerCore.txt"; }
				if( index == 44 ){ fileName = "Actor/flowerBlock.txt"; }
				if( index == 45 ){ fileName = "Actor/spider.txt"; }
				if( index == 46 ){ fileName = "Actor/at01mono.txt"; }
				if( index == 47 ){ fileName = "Actor/exclamation.txt"; }//ボス立ち位置

				if( index == 48 ){ fileName = "Map/Far/Distant.txt"; }

				if( index >= 0 && index <= 47 ){ sd = ShaderID.Skin; }
				if( index >= 48 && index <= 48 ){ sd = ShaderID.Simple; }

				if( fileName == "" )break;

				amount ++;
				if( !CoreData.ActorDefs.ContainsKey( fileName ) )
				{
					// Only the first missing file is kept, together with its offset and shader.
					if( loadFailes == "" )
					{
						loadFailes = fileName;
						mesPosX = mesPos_X;
						mesPosY = mesPos_Y;
						mesPosZ = mesPos_Z;
						shaderID = sd;
					}
				}
				else
				{
					bool loaded_ = true;
					List< string > meshList;
					Renderer.Instance().GetMeshList( out meshList );
					foreach( MeshInformation info in CoreData.ActorDefs[ fileName ].DrawableMeshes )
					{
						if( !meshList.Contains( info.MeshName ) )
						{
							loaded_ = false;
						}
					}
					// An actor counts as loaded only when every one of its drawable meshes exists
					// in the renderer.
					if( loaded_ ) loaded ++;
				}
			}
			if( loaded == amount )
			{
				progress = true;
			}

			VertexSet vertexSet = default( VertexSet );//頂点データ
			if( loadFailes != "" )
			{
				if( execLoad )
				{
					//実際の読み込みを行う
					string fileName = System.IO.Path.Combine( "/Application/Data/", loadFailes );
					Rat.Ble.BleParseOption option = new Rat.Ble.BleParseOption();
					option.SourcePath = loadFailes;
					option.Offset = new Vector3( mesPosX, mesPosY, mesPosZ );
					option.ConvertAxis = true; //第三世代からBlenderの座標の軸が変わったので、補正を行う。

					Rat.Ble.BleModel bleModel = new Rat.Ble.BleModel( fileName, option );

					MarineDef newActorDef = new MarineDef();
					newActorDef.Initialize( bleModel, shaderID );
					// The definition is keyed by the relative table name, which is the key the
					// scan above looks up.
					CoreData.ActorDefs.Add( loadFailes, newActorDef );

					//-------------------------
					//表示メッシュの生成
					List< string > meshList;
					Renderer.Instance().GetMeshList( out meshList );
					foreach( MeshInformation info in newActorDef.DrawableMeshes )
					{
						// Only meshes not yet registered are built, so a mesh another actor
						// already created is not built twice.
						if( !meshList.Contains( info.MeshName ) )
						{
							//全般
							Renderer.Instance().CreateVertexSet( out vertexSet, newActorDef.MeshShaderID );

							int faceCount = CoreData.ActorDefs[ loadFailes ].MapModel.GetFaceCount( info.MeshName );
							// The mesh is sized at three vertices per face; for example, 120 faces
							// give 360.
							Rat.Gra.MeshSource mesh = new Rat.Gra.MeshSource( vertexSet, false, faceCount * 3, 0 );

							string name2 = info.MeshName;

							CoreData.ActorDefs[ loadFailes ].MapModel.CreateMeshSource( ref mesh, info.MeshName, name2, vertexSet );
							if( mesh.Valid )
							{
								mesh.DontAutoRemove = true;
								Renderer.Instance().AddMeshSource( mesh );
							}
						}
					}
				}
			}

			return progress;
		}

		//-------------------------
		//リクエストを繋げる
		protected override void addRenderRequest()
		{
			// Submits one render group with an empty name, the colour (0, 0, 0, 1), alpha blending
			// and the Simple shader.
			Rat.Gra.Renderer.Instance().AddRenderRequestGroup(
				"", true, new Vector4( 0.0f, 0.0f, 0.0f, 1.0f ), true, true, BlendMode.Alpha, ShaderID.Simple );
		}
	}
}
