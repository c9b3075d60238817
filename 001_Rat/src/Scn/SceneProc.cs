/*
 * Drives a scene at a fixed frame rate in its own loop. Each pass waits out the rest of the frame
 * interval, updates the pad, updates the root scene and, when allowed, records the scene's draw
 * commands as one render request. Finish asks the loop to stop and IsFinished reports when it has,
 * both through the sync lock. SceneBase lets a scene hand its update and drawing to a sub-scene
 * until that sub-scene ends.
 */
using System;
using System.Threading;
using System.Diagnostics;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using Rat;
using Rat.Dbg;
using Rat.Inp;
using Rat.Gra;
using Rat.Sys;

namespace Rat.Scn
{
	public class SceneProc
	{
		private bool finish = false, finished = false;
		private IScene root;
		private object sync = new Object();
		private float targetFPS = 60.0f;
		public SceneProc(IScene newScene, float fps)
		{
			root = newScene;
			targetFPS = fps;
		}
		public void Initialize(Object sceneData)
		{
			root.Initialize(sceneData);
		}
		public void Run()
		{
			long prevTime = 0;
			// Whole milliseconds per frame: 60 fps gives 16 ms, and the same 0.016 s is passed as
			// the frame time whatever time really passed.
			long interval = (long)(1000.0f/targetFPS);
			try
			{
				Stopwatch watch = new Stopwatch();
				watch.Start();
				prevTime = watch.ElapsedMilliseconds;
				int drawRequest = -1;
							
				while(true)
				{
					// While the device is paused the loop only sleeps, so a finish request is not
					// seen until the device runs again.
					if(DeviceStatus.IsRunning() == false)
					{
						System.Threading.Thread.Sleep(1);
						continue;
					}
					lock(sync){
						if(finish == true){
							finished = true;
							break;
						}
					}
					long curTime = watch.ElapsedMilliseconds;
					long subMs = curTime - prevTime;
					// If 5 ms passed since the last frame, the loop sleeps the remaining 11 ms; a
					// frame that ran over the interval starts at once.
					if(subMs < interval){
						System.Threading.Thread.Sleep((int)(interval - subMs));		
					}
					prevTime = watch.ElapsedMilliseconds;
					
					
					GPad.Instance().Update(interval*0.001f);
					
					bool isEnd;
					bool drawEnable;
					bool waitForDraw;
					isEnd = root.Update(out drawEnable, out waitForDraw, interval * 0.001f);
					if(isEnd == true){
						lock(sync){
							finished = true;
							break;
						}
					}
					
					//エンキューするかどうか判断する
					bool enqueue = true;
					if(drawEnable == false)enqueue = false;
					//描画の要求があったときには、描画要求が終了するまで次のエンキューを中止する
					if(waitForDraw == true
					  && drawRequest >= 0 
					  && Renderer.Instance().IsRequestValid(drawRequest) == true)enqueue = false;
					if(enqueue)
					{
						// The handle is read between Begin and End so that the next pass can hand
						// it to IsRequestValid.
						Renderer.Instance().BeginNewRenderRequest();
						root.AddRenderRequest();
						drawRequest = Renderer.Instance().GetRenderRequestHandle();
						Renderer.Instance().EndNewRenderRequest();
					}

				}
				watch.Stop();
			}
			catch(Exception e)
			{
				Console.WriteLine("Exception at SceneProc "+e);
			}	
		}
		public void Finish(){
			lock(sync){
				finish = true;	
			}
		}
		public bool IsFinished(){
			bool fin;
			lock(sync){
				fin = finished;	
			}
			return fin;
		}
	}
	
	public class SceneDataBase
	{
		
	}

    public abstract class SceneBase : IScene
	{
        protected IScene SubScene { get; set; }
        protected abstract void initializeImpl(object parentData);
		protected abstract bool updateImpl(out bool drawEnable, out bool waitForDraw, float subTime);
		protected abstract void addRenderRequestImpl();
		
		protected SceneBase()
		{
		}

		public void Initialize(object parentData)
		{
			initializeImpl(parentData);
		}
		
		public bool Update(out bool drawEnable, out bool waitForDraw, float subTime)
		{
			if (this.SubScene != null)
			{
				var subSceneEnd = this.SubScene.Update(out drawEnable, out waitForDraw, subTime);
				if (subSceneEnd)
				{
					this.SubScene = null;
				}
				return false;
			}

			return this.updateImpl(out drawEnable, out waitForDraw, subTime);
		}

		public void AddRenderRequest()
		{
			if (this.SubScene != null) {
				this.SubScene.AddRenderRequest();
				return;
			}

            this.addRenderRequestImpl();
		}
	}
}
