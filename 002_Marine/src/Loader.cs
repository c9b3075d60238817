/*
 * Streams map tile packages on a 25x25 grid. A scene sets a "need" rectangle and a "want"
 * rectangle with SetMapIndicesRequest. Each pass of Run counts held packages, frees packages
 * outside want that the renderer no longer uses, and loads at most one missing package inside
 * need. It then publishes model names inside want as must-have meshes and builds mesh sources for
 * models inside need that have no mesh yet. Run loops until Finish is called. defSync guards the
 * grid and the rectangles, and statusSync guards the finish flag and meshRemain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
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


namespace Marine
{
	public class DefMastHave
	{
		public string DefName = "";
		public Renderer.ShaderID Shader = Renderer.ShaderID.VColor;

		public DefMastHave( string name, Renderer.ShaderID shader )
		{
			DefName = name;
			Shader = shader;
		}
	}

	public class MarineLoader
	{
		private static MarineLoader instance = null;
		/// <summary>
		/// Creates the loader on the first call, and that creation also requests a VColor vertex
		/// set from Renderer.Instance(). There is no lock here.
		/// </summary>
		public static MarineLoader Instance()
		{
			if( instance == null ) {
				instance = new MarineLoader();
			}
			return instance;
		}
		private MarineLoader()
		{
			defSync = new object();
			statusSync = new object();
			meshSources = new List<MeshSource>();
			defs = new ModelPackage[25, 25];
			VertexSet vertexSet = default( VertexSet );
			Renderer.Instance().CreateVertexSet( out vertexSet, Renderer.ShaderID.VColor );
			// getMeshSourceRef hands out the first of these three slots whose IsCreated() is
			// false. When all of them report created, the model is skipped for this pass and
			// retried later.
			meshSources.Add( new MeshSource( vertexSet, true, 5000, 20000 ) );
			meshSources.Add( new MeshSource( vertexSet, true, 5000, 20000 ) );
			meshSources.Add( new MeshSource( vertexSet, true, 5000, 20000 ) );
		}

		/// <summary>
		/// A new package is loaded only while fewer than this many are held.
		/// </summary>
		private const int MaxLoadCount = 9;
		
		private object defSync;
		private object statusSync;
		private bool finish = false;

		private ModelPackage[,] defs = null;

		//Scene側から参照するステータス変数、テスト表示等
		private int loadRemain = 0;
		private int meshRemain = 0;

		//Scene側からのオーダー、Loader側かisRunning()==falseのときに書き込み
		private bool mapInciesValid = false;
		private int needXMin = 0;
		private int needXMax = 0;
		private int needYMin = 0;
		private int needYMax = 0;
		private int wantXMin = 0;
		private int wantXMax = 0;
		private int wantYMin = 0;
		private int wantYMax = 0;

		protected List<MeshSource> meshSources;	
		
		public void Run()
		{
			while( true )
			{
				// Polls every millisecond while the device is not running.
				if( DeviceStatus.IsRunning() == false )
				{
					Thread.Sleep( 1 );
					continue;
				}

				lock( statusSync )
				{
					if( this.finish == true ) {
						break;
					}
				}


				// ロード数カウント
				int loadCount = 0;
				lock( defSync )
				{
					for( int x = 0; x < defs.GetLength(0); x ++ )
					{
						for( int y = 0; y < defs.GetLength(1); y ++ )
						{
							if( defs[x,y] != null )
							{
								loadCount ++;
							}
						}
					}
				}

				// もういらないWorldModelを解放
				List<string> meshList;
				Renderer.Instance().GetMeshList( out meshList );
				lock( defSync )
				{
					// Nothing is freed or loaded until the first request has arrived.
					if( mapInciesValid == true )
					{
						for( int x = 0; x < defs.GetLength(0); x ++ )
						{
							for( int y = 0; y < defs.GetLength(1); y ++ )
							{
								if( x >= 0 && y >= 0 && x <= 24 && y <= 24 )
								{
									if( x < wantXMin || x > wantXMax || y < wantYMin || y > wantYMax )
									{
										if( defs[x,y] != null )
										{
											bool used = false;
											foreach( var model in defs[x,y].Models )
											{
												if( meshList.Contains( model.Name ) == true )
												{
													//まだ使用中
													used = true;
												}
											}
											if( used == false )
											{
												loadCount --;
												defs[x,y] = null;
												// This break only leaves the y loop, so each pass
												// frees at most one package per x column.
												break;
											}
										}
									}
								}
							}
						}
					}
				}

				// WorldModelファイルの読み込み。そしてdefsへ追加
				string loadPath = "";
				int loadX = 0;
				int loadY = 0;
				bool foundLoad = false;
				lock( defSync )
				{
					int remainCount = 0;
					// Scans x, then y, and picks the first missing tile that has a file. All
					// missing tiles are counted into loadRemain.
					if( mapInciesValid == true && loadCount < MaxLoadCount )
					{
						for( int x = needXMin; x <= needXMax; x ++ )
						{
							for( int y = needYMin; y <= needYMax; y ++ )
							{
								if( x >= 0 && y >= 0 && x <= 24 && y <= 24 && MapDef.DoesFileExist( x, y ) == true )
								{
									string filePath = MapDef.IndexToFilePath( x, y );
									if( defs[x,y] == null )
									{
										if( foundLoad == false )
										{
											loadPath = filePath;
											loadX = x;
											loadY = y;
											foundLoad = true;
										}
										remainCount ++;
									}
								}
							}
						}
					}
					loadRemain = remainCount;
				}
				// The file is read outside the lock, so GetDef and SetMapIndicesRequest are not
				// held up during loading.
				if( foundLoad == true )
				{
					string fullPath = System.IO.Path.Combine( "/Application/Data/", loadPath );
					//bldd形式で出力されているかチェック
					bool isPackage = ModelPackage.CheckFileFormat( fullPath );
					// When the data file is not in package format, the converted copy under
					// /Documents is read instead. InitGame writes that copy.
					if( isPackage == false )
					{
						//調整版を探す
						string dirName = MapDef.IndexToDirName( loadX );
						string fileName = MapDef.IndexToFileName( loadX, loadY );
						fullPath = System.IO.Path.Combine( "/Documents/", dirName, fileName );
					}
					ModelPackage package = new ModelPackage();
					package.LoadFromFile( fullPath );
					//
					lock( defSync )
					{
						// Checked again under the lock before the package is stored.
						if( defs[loadX,loadY] == null )
						{
							defs[loadX,loadY] = package;
						}
					}
				}
				else
				{
					Thread.Sleep( 1 );
				}


				//MustHaveを更新
				List<string> meshedMustHave = new List<string>();
				// The must-have list is rebuilt from scratch on every pass.
				lock( defSync )
				{
					for( int x = wantXMin; x <= wantXMax; x ++ )
					{
						for( int y = wantYMin; y <= wantYMax; y ++ )
						{
							if( x >= 0 && y >= 0 && x <= 24 && y <= 24 && defs[x,y] != null )
							{
								foreach( var model in defs[x,y].Models )
								{
									meshedMustHave.Add( model.Name );
								}
							}
						}
					}
				}
				Renderer.Instance().SetMeshedMustHave( meshedMustHave );

				//WorldModelからMeshSourceへ変換、新規生成分であればVertexSetを作成し追加
				Renderer.Instance().GetMeshList( out meshList );
				VertexSet vertexSet = default( VertexSet );
				lock( defSync )
				{
					int meshRemainCount = 0;
					for( int x = needXMin; x <= needXMax; x ++ )
					{
						for( int y = needYMin; y <= needYMax; y ++ )
						{
							if( x >= 0 && y >= 0 && x <= 24 && y <= 24 && defs[x,y] != null ) //loadの一つ遅いChecker
							{
								foreach( var model in defs[x,y].Models )
								{
									if( meshList.Contains( model.Name ) == false )
									{
										meshRemainCount ++;

										//リメッシュ
										Renderer.Instance().CreateVertexSet( out vertexSet, Renderer.ShaderID.VColor );

										MeshSource meshSource = getMeshSourceRef();
										if( meshSource != null )
										{
											//作成待ち状態のMeshSourceを作成
											string name = model.Name;
											model.CreateMeshSource( ref meshSource, name, vertexSet );
											if( meshSource.Valid == true )
											{
												meshSource.DontAutoRemove = false;
												Renderer.Instance().AddMeshSource( meshSource );
											}
										}
									}
								}
							}
						}
					}
					lock( statusSync )
					{
						meshRemain = meshRemainCount;
					}
				}
			}
		}

		public void Finish()
		{
			lock( statusSync )
			{
				finish = true;
			}
		}
		public int GetLoadCountRemain()
		{
			int remain;
			lock( statusSync )
			{
				remain = loadRemain;
			}
			return remain;
		}
		public int GetMeashCountRemain()
		{
			int remain;
			lock( statusSync )
			{
				remain = meshRemain;
			}
			return remain;
		}

		public void SetMapIndicesRequest(
			int newNeedXMin, int newNeedXMax, int newNeedYMin, int newNeedYMax,
			int newWantXMin, int newWantXMax, int newWantYMin, int newWantYMax )
		{
			lock( defSync )
			{
				mapInciesValid = true;
				needXMin = newNeedXMin;
				needXMax = newNeedXMax;
				needYMin = newNeedYMin;
				needYMax = newNeedYMax;
				wantXMin = newWantXMin;
				wantXMax = newWantXMax;
				wantYMin = newWantYMin;
				wantYMax = newWantYMax;
			}
		}

		/// <summary>
		/// dst is left untouched when valid comes back false. The indices must be within 0..24.
		/// </summary>
		public void GetDef( ref ModelPackage dst, out bool valid, int IndexX, int IndexY )
		{
			valid = false;
			lock( defSync )
			{
				if( defs[IndexX,IndexY] == null ) {
					return;
				}
				dst = defs[IndexX,IndexY];
				valid = true;
			}
		}

		private MeshSource getMeshSourceRef()
		{
			for( int i = 0; i < meshSources.Count; i ++ )
			{
                if( meshSources[i].IsCreated() == false )
				{
					return meshSources[i];
				}
			}
			return null;
		}
	}
}
