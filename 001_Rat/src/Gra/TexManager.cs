/*
 * Keeps texture entries keyed by file path in a dictionary type that can dispose all of its values
 * together.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;

using Rat;

namespace Rat.Gra
{
	public class TexManager
	{
		// filepath -> TexEntry
		private DisposableDict<string, TexEntry> list = new DisposableDict<string, TexEntry>();
	}
}
