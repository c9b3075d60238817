/*
 * Holds a single MapDef reference in a class instance.
 */
using Sce.PlayStation.Core;

using Rat;

using Rat.Ble;
using Marine.Map;

namespace Marine
{
	public class MapDefHold
	{
		public MapDef Ref;
	}
}
