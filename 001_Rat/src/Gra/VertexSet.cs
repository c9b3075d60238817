/*
 * Three vertex sets named PU, PUC and PUCW; PU is zero, so it is the default.
 */
namespace Rat.Gra
{
    public enum VertexSet
    {
        PU,
        PUC,
		PUCW
    }
}
