// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Environment): memory report.

using System;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemMemory
	{
		/// <summary>Writes the managed heap size to standard output.</summary>
		public static void Dump()
		{
			Console.WriteLine("memory: " + GC.GetTotalMemory(false) + " bytes managed");
		}
	}
}
