// Marine.Actor.World3DEffect
using Marine;
using Sce.PlayStation.Core;

namespace Marine.Actor
{
    /// <summary>
    /// Abstract base for effects placed in the 3D world; its constructor passes all four arguments
    /// unchanged to WorldEffect.
    /// </summary>
    public abstract class World3DEffect : WorldEffect
    {
        public World3DEffect(string defName, string objDefName, bool texAlpha, bool verAlpha) : base(defName, objDefName, texAlpha, verAlpha) { }
    }

}
