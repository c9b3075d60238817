/*
 * Loads text files on a worker thread. Callers queue a relative path with AddEntry; Run, the
 * thread body, takes the first queued path, reads the whole file under /Application/Data/ as
 * US-ASCII, stores the text and dequeues the path; RecieveData then hands the text over once. The
 * queue, the store and the stop flag are shared between threads and touched only under the sync
 * lock, and Run loops until Finish is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat.Fil
{
	public class FileUnit
	{
		public string data = "";	
	}
	
	public class FileStock
	{
		//singleton
		private static FileStock instance;
		private bool finish;
	    public static FileStock Instance()
		{
			if(instance == null)
			{
				instance = new FileStock();	
			}
			return instance;	
		}
		private object sync = new Object();
		
		Dictionary<string, FileUnit> files = new Dictionary<string, FileUnit>();
		List<string> toLoad = new List<string>();
		private FileStock()
		{
		}
		
		//thread task
		public void Run()
		{
			while(true)
			{
				lock(sync)
				{
					if(finish == true)break;
				}
				
				string path = "";
		
				lock(sync)
				{
					if(toLoad.Count > 0)
					{
						if(files.ContainsKey(path)){
							toLoad.Remove(path);
						}else {
							path = toLoad[0];
						}
					}
				}
			
				if(path != "")
				{
					string loadPath = Path.Combine("/Application/Data/", path);
			
					string data;
					// The read happens outside the lock so callers are not blocked during I/O, and
					// the path stays queued until its text is stored.
					using(StreamReader reader = new StreamReader(loadPath, System.Text.Encoding.GetEncoding("us-ascii"))){
						
						data = reader.ReadToEnd();
					}
				
				
					lock(sync)
					{
						if(!files.ContainsKey(path))
						{
							files.Add(path, new FileUnit());		
						}
						files[path].data = data;
						toLoad.Remove(path);	
					}
				}
				else{
					System.Threading.Thread.Sleep(1);	
				}
			}
		}
		//thread task
		public void Finish(){
			lock(sync)
			{
				finish = true;				
			}
		}
		public void AddEntry(string path)
		{
			lock(sync)
			{
				if(!files.ContainsKey(path))
				{
					toLoad.Add(path);		
				}
			}
		}
		/// <summary>
		/// Returns the text once and then drops it, gives an empty string while the path is still
		/// queued, and throws for a path neither queued nor loaded.
		/// </summary>
		public void RecieveData(out string dst, string path)
		{
			lock(sync)
			{
				if(files.ContainsKey(path))
				{
					dst = files[path].data;
					files.Remove(path);
				}
				else if(toLoad.Contains(path))
				{
					dst = "";
				}
				else{
                    throw new Exception("not requersted");
				}
			}
		}
		
	}
}
