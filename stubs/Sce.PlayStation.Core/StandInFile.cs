// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core): opening of the files that
// textures, shaders and sounds are loaded from. Not a runtime type (internal helper).

using System.IO;

namespace Sce.PlayStation.Core
{
	internal static class StandInFile
	{
		/// <summary>
		/// Opens and closes the file, so a missing one fails as on the device. A missing folder
		/// is reported as FileNotFoundException too.
		/// </summary>
		internal static void Open(string fileName)
		{
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException("File not found: " + fileName, fileName);
			}
			using (FileStream stream = File.OpenRead(fileName))
			{
			}
		}
	}
}
