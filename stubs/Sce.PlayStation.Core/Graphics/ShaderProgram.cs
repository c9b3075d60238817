// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): shader program.
// The .cgx file must exist (FileNotFoundException otherwise); it is not compiled, and uniform
// values are accepted and dropped since nothing is drawn.

using System;

namespace Sce.PlayStation.Core.Graphics
{
	public class ShaderProgram : IDisposable
	{
		public ShaderProgram(string fileName)
		{
			StandInFile.Open(fileName);
		}

		public void SetUniformValue(int index, ref Matrix4 value)
		{
		}

		public void SetUniformValue(int index, ref Vector4 value)
		{
		}

		public void Dispose()
		{
		}
	}
}
