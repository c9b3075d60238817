using Sce.PlayStation.Core;
namespace Marine.Actor
{
    /// <summary>
    /// Specific rewards name their item, while Random ones choose one.
    /// </summary>
    public enum RewardType
     {
        RandomAmmo,
        RandomWeapon,
        SpecificAmmo,
        SpecificWeapon,
        O2Supply,
     }
}
