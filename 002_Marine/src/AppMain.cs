/*
 * Starts the game: it hooks minimize and restore events, sets up the renderer and gamepad, then
 * runs the asset loader and the scene processor on two worker threads. Meanwhile the main thread
 * pumps system events, renders and updates sound until the scene processor reports it has
 * finished, after which both workers are told to finish and are joined.
 */
namespace Marine
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Environment;
	using Sce.PlayStation.Core.Graphics;
	using Sce.PlayStation.Core.Input;
	using Rat.Scn;
	using Rat.Gra;
	using Rat.Inp;
	using Rat.Snd;
	using Rat.Sys;
	using System.Diagnostics;
	using System.IO;
	using System.Collections.Concurrent;
	using System.Threading;
	using System.Timers;
	using Marine.Scene;
	
	public class AppMain
	{
		private static Object syncObj = new Object();
		private static SceneProc sceneProc = new SceneProc(new MarineGame(), 30.0f);
		
		public static void Main(string[] args)
		{
			// Handlers are attached before any other setup so a minimize or restore during startup
			// still reaches DeviceStatus.
			SystemEvents.OnRestored += (object sender, RestoredEventArgs e) =>
			{
				DeviceStatus.OnRestored();
			};
			SystemEvents.OnMinimized += (object sender, MinimizedEventArgs e) =>
			{
				DeviceStatus.OnMinimized();
			};
			
			string curPath = Environment.CurrentDirectory;
			string dataPath = Path.GetFullPath("/Application/Data/");
			string docPath = Path.GetFullPath("/Documents/");
			
			// Pumping events before and after initialize() lets pending system events be handled
			// between startup steps.
			SystemEvents.CheckEvents();
			
			initialize();
			
			SystemEvents.CheckEvents();
			
			MarineLoader loader = MarineLoader.Instance();
			
			// Loader.Run executes concurrently with the scene thread and the render loop below.
			Thread loaderThread = new Thread(loader.Run);
			loaderThread.Start();
			
			AppData appData = new AppData();
			// Initialize runs before the scene thread starts, so Run already has the AppData when
			// it begins.
			sceneProc.Initialize(appData);
			
			Thread sceneThread = new Thread(sceneProc.Run);
			sceneThread.Start();
			
			// Rendering and sound stay on the main thread while scene logic runs on sceneThread;
			// each pass pumps events first, then checks for finish, so no frame is drawn after the
			// scene ends.
			while(true)
			{
				SystemEvents.CheckEvents();
				
				if(sceneProc.IsFinished() == true)
				{
					break;
				}
				
				Renderer.Instance().UpdateLoad();
				Renderer.Instance().Render();
				
				SoundEffecter.Update();
			}
			
			// Both workers are asked to finish before either is joined, because Join blocks until
			// that thread's Run method returns.
			sceneProc.Finish();
			
			loader.Finish();
			
			sceneThread.Join();
			loaderThread.Join();
		}
		
		private static void initialize()
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();
			
			initializeGraphics();
			
			GPad.Instance().Initialize(0.4f, 0.1f);
		}
		
		[Conditional("DEBUG")]
		private static void enableDebugMode()
		{
			Config.Debug = true;
		}
		
		/// <summary>
		/// Builds five parallel lists where index i in each describes one vertex buffer setup,
		/// added in the order PU, PUC, indexed PUC and PUCW; Renderer.Initialize reads them
		/// together, so a new setup must be appended to every list at the same position.
		/// </summary>
		private static void initializeGraphics()
		{
			List<VertexSet> vertexSets = new List<VertexSet>();
			List<bool> uses16BitIndex = new List<bool>();
			List<List<int>> vBufferSizes = new List<List<int>>();
			List<List<int>> vCountsPerRect = new List<List<int>>();
			List<List<int>> iCountsPerRect = new List<List<int>>();
			
			List<int> numVBufferPU = new List<int>();
			List<int> numVCountPerRectPU = new List<int>();
			List<int> numICountPerRectPU = new List<int>();
			Config.GetVBufferSizePU(out numVBufferPU, out numVCountPerRectPU, out numICountPerRectPU);
			vertexSets.Add(VertexSet.PU);
			uses16BitIndex.Add(false);
			vBufferSizes.Add(numVBufferPU);
			vCountsPerRect.Add(numVCountPerRectPU);
			iCountsPerRect.Add(numICountPerRectPU);
			
			List<int> numVBufferPUC = new List<int>();
			List<int> numVCountPerRectPUC = new List<int>();
			List<int> numICountPerRectPUC = new List<int>();
			Config.GetVBufferSizePUC(out numVBufferPUC, out numVCountPerRectPUC, out numICountPerRectPUC);
			vertexSets.Add(VertexSet.PUC);
			uses16BitIndex.Add(false);
			vBufferSizes.Add(numVBufferPUC);
			vCountsPerRect.Add(numVCountPerRectPUC);
			iCountsPerRect.Add(numICountPerRectPUC);
			
			
			List<int> numVBufferIndexPUC = new List<int>();
			List<int> numVCountPerRectIndexPUC = new List<int>();
			List<int> numICountPerRectIndexPUC = new List<int>();
			// Same PUC vertex layout as the previous block, but with the 16-bit index flag set to
			// true, which gives a separate indexed configuration.
			Config.GetVBufferSizeIndexedPUC(out numVBufferIndexPUC, out numVCountPerRectIndexPUC, out numICountPerRectIndexPUC);
			vertexSets.Add(VertexSet.PUC);
			uses16BitIndex.Add(true);
			vBufferSizes.Add(numVBufferIndexPUC);
			vCountsPerRect.Add(numVCountPerRectIndexPUC);
			iCountsPerRect.Add(numICountPerRectIndexPUC);
			
			List<int> numVBufferPUCW = new List<int>();
			List<int> numVCountPerRectPUCW = new List<int>();
			List<int> numICountPerRectPUCW = new List<int>();
			Config.GetVBufferSizePUCW(out numVBufferPUCW, out numVCountPerRectPUCW, out numICountPerRectPUCW);
			vertexSets.Add(VertexSet.PUCW);
			uses16BitIndex.Add(false);
			vBufferSizes.Add(numVBufferPUCW);
			vCountsPerRect.Add(numVCountPerRectPUCW);
			iCountsPerRect.Add(numICountPerRectPUCW);
			
			Renderer.Instance().Initialize(
				960, 
				544, 
				vertexSets, 
				uses16BitIndex, 
				vBufferSizes, 
				vCountsPerRect, 
				iCountsPerRect,
				4,
				14,
				200,
				200
			);
		}
	}
}
