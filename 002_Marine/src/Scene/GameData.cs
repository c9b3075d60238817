/*
 * Runs the InitGame scene step by step across successive updates. The first six calls each load
 * one or two sound effects into fixed slots 10 to 18. After that, only when Config.Debug is set,
 * the scene walks the map grid and converts each source file that is not in package format into a
 * package under /Documents, doing one conversion per call. Finally it sets the next subscene to
 * Title and returns true. InitGameData keeps the progress counters between calls.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
//
using System.IO;
//
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
//
using Rat;
using Rat.Ble;
using Rat.Fil;
using Rat.Gra;
using Rat.Mdl;
using Rat.Mot;
using Rat.Scn;
using Rat.Snd;
using Rat.Sys;
using Rat.Wnd;




namespace Marine.Scene
{
#region Scene****************************************
#region Scene **** InitGame **********************************

	public class InitGameData : SceneDataBase
	{
		public GameData parentDataRef;

        /// <summary>
        /// A step counter from 0 to 6. Each update advances it once while sound loading is still in
        /// progress.
        /// </summary>
        public int SoundLoaded = 0;

		//初回のみ、mod→blddを同じ場所に作成
		public int CovertMapX = 0;
		public int CovertMapY = 0;
		public int ConvertCount = 0;
		public string CovertFile = "";

		public InitGameData( GameData parentData )
		{
			parentDataRef = parentData;
		}
	}

	public class InitGame : MarineGame
	{
		// constructor
		public InitGame()
		{
		}

		protected InitGameData initGameData;

		protected override void initializeImpl( object parentData )
		{
			initGameData = new InitGameData( (GameData)parentData );
			gameData = initGameData.parentDataRef;
			appData = gameData.parentDataRef;
		}

		// シーン毎のアップデート
        // 戻り値 終了時true
		protected override bool updateImplMarine( float subTime )
		{
            if( initGameData.SoundLoaded == 0 )
            {    
                SoundEffecter.LoadSound( 10, "SE/belviria_apply_modified_22k16mono.wav" );
                initGameData.SoundLoaded++;
                return false;
            }
            if( initGameData.SoundLoaded == 1 )
            {    
                SoundEffecter.LoadSound( 11, "SE/belviria_cancel_22k16mono.wav" );
                initGameData.SoundLoaded++;
                return false;
            }
            if( initGameData.SoundLoaded == 2 )
            {    
                SoundEffecter.LoadSound( 12, "SE/belviria_select_modified_22k16mono.wav" );
                initGameData.SoundLoaded++;
                return false;
            }
            if( initGameData.SoundLoaded == 3 )
            {
                SoundEffecter.LoadSound( 13, "SE/belviria_up_modified_22k16mono.wav" );
                SoundEffecter.LoadSound( 14, "SE/belviria_down_modified_22k16mono.wav" );
                initGameData.SoundLoaded++;
                return false;
            }
            if( initGameData.SoundLoaded == 4 )
            {
                SoundEffecter.LoadSound( 15, "SE/belviria_o2limit.wav" );
		        SoundEffecter.LoadSound( 16, "SE/belviria_equip.wav" );
                initGameData.SoundLoaded++;
                return false;
            }
            if( initGameData.SoundLoaded == 5 )
            {
                SoundEffecter.LoadSound( 17, "SE/belviria_equip_out.wav" );
		        SoundEffecter.LoadSound( 18, "SE/belviria_back.wav" );
                initGameData.SoundLoaded++;
                return false;
            }
			// Limits how many already-packaged files are checked per update. The 21st check
			// returns false so the remaining work continues on the next frame.
			int checkedCount = 0;
			//初回のみ、mod→blddを同じ場所に作成
			while( Config.Debug && initGameData.CovertMapX <= 25 )
			{
				while( initGameData.CovertMapY <= 25 )
				{
					int X = initGameData.CovertMapX;
					int Y = initGameData.CovertMapY;
					// Advanced before the work is done, so returning early here does not repeat
					// the same file.
					initGameData.CovertMapY ++;
					string filePath = MapDef.IndexToFilePath( X, Y );
					string loadPath = System.IO.Path.Combine( "/Application/Data/", filePath );
					if( System.IO.File.Exists( loadPath ) == true )
					{
						bool isPackage = ModelPackage.CheckFileFormat( loadPath );
						if( isPackage == false )
						{
							//blddコンバート、セーブ
							BleParseOption option = new BleParseOption();
							option.SourcePath = filePath; //テクスチャ読み込み用、直パス→パーサーが調べる→不可→以下Data/.../.png
							option.Offset = new Vector3( 0.0f, 0.0f, 0.0f );
							// Offset is zero and ConvertAxis is set, so the package is saved in
							// the same position with converted axes.
							option.ConvertAxis = true; //Z-Up→Y-Up
							BleModel bleModel = new BleModel( loadPath, option );
							//
							string dirName = MapDef.IndexToDirName( X );
							string exportDir = System.IO.Path.Combine( "/Documents/", dirName );
							if( System.IO.Directory.Exists( exportDir ) == false )
							{
								System.IO.Directory.CreateDirectory( exportDir );
							}
							ModelPackage defPack;
							bleModel.CreateModelPackage( out defPack );
							string fileName = MapDef.IndexToFileName( X, Y );
							string exportPath = System.IO.Path.Combine( "/Documents/", dirName, fileName );
							defPack.SaveToFile( exportPath );
							initGameData.CovertFile = fileName;
							initGameData.ConvertCount ++;
							return false;
						}
						checkedCount ++;
						if( checkedCount > 20 )
						{
							return false;
						}
					}
				}
				// Runs after a finished column, but only once at least one conversion has
				// happened.
				if( initGameData.ConvertCount > 0 )
				{
					System.GC.Collect();
				}
				initGameData.CovertMapY = 0;
				initGameData.CovertMapX ++;
			}
			// Reached once the cursor has passed the grid, or directly when Config.Debug is off.
			gameData.NextSubscnene = GameData.SubsceneType.Title;
			return true;
		}

		

		// レンダラーのリクエストを追加
		protected override void addRenderRequest()
		{
			// リクエストの追加
			Renderer.Instance().AddRenderRequestGroup(
				"", true, new Vector4( 0.0f, 0.0f, 0.0f, 1.0f ), false, false,
				BlendMode.None, Renderer.ShaderID.VColor ); //存在は確認したが、使用先では未使用のｼｪｰﾀﾞｰ
		}

		// デバッグ用テキストリストをシーン毎に追加
		protected override void addDebugTextRectsScene()
		{
			//Common
			string text = "";
			// Each line is drawn 16 units below the previous one, starting from (300, 300).
			float x = 300.0f;
			float y = 300.0f;
text = "Converted : ";
text = "  X : ";
text += initGameData.CovertMapX.ToString();
gameData.DebugWriter.AddTextSimple( text, x, y ); y -= 16.0f;
text = "  Y : ";
text += initGameData.CovertMapY.ToString();
gameData.DebugWriter.AddTextSimple( text, x, y ); y -= 16.0f;
text = "  Done : ";
text += initGameData.ConvertCount.ToString();
gameData.DebugWriter.AddTextSimple( text, x, y ); y -= 16.0f;
text = "  " + initGameData.CovertFile;
gameData.DebugWriter.AddTextSimple( text, x, y ); y -= 16.0f;
		}
	}
#endregion
#endregion




}
