/*
 * Holds one equipment slot's weapon link, ammo and reload timers.
 */
namespace Marine.Gear
{
  public class Equipment
  {
    public int WeaponIndex = -1;
    public int AmmoCount;
    public float ReloadTimeMax;
    public float ReloadTime;

    public Equipment()
    {
    }

  }

}
