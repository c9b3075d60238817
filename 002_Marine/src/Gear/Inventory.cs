using System;
using System.Collections.Generic;

namespace Marine.Gear
{
  public class Inventory
  {
    /// <summary>
    /// o2Count is both the oxygen amount and its weight, one unit per point.
    /// </summary>
    private int o2Count = 0;
    private List<Weapon> weapons = new List<Weapon>();
    private int selectedEquip = -1;
    private List<Equipment> equipments = new List<Equipment>();

    // public - Constructor.
    public Inventory()
    {
      // Add empty weapon for weapon list.
      for( int i = 0; i < 24; i++ )
      {
        this.weapons.Add( new Weapon() );
      }

      // Add empty equipment for equip list.
      for( int i = 0; i < 4; i++ )
      {
        this.equipments.Add( new Equipment() );
      }
    }

    // public - Set newWeapon in the specified position.
    public void SetWeapon( int index, bool newExists,
      Origin newOrigin, WeaponType newWType,
      int newBaseLevel,
      int newInitAmmo, int newMaxAmmo,
      int newBaseWeight,
      int newUniqueWeaponID,
      Modifier[] newMod, int[] newModLevel,
      bool newIsNoDrop, bool newIsNew )
    {
      // Overwrites the slot in place without touching equipment. If the slot is equipped, the
      // equipment now points at the new weapon.
      weapons[index].Reset
        ( newExists, newOrigin, newWType, newBaseLevel,
          newInitAmmo, newMaxAmmo, newBaseWeight,
          newUniqueWeaponID,
          newMod, newModLevel, newIsNoDrop, newIsNew );
    }

    // public - Set newWeapon in the first available-slot.
    public bool AddWeapon( Origin newOrigin, WeaponType newWType,
      int newBaseLevel,
      int newInitAmmo, int newMaxAmmo,
      int newBaseWeight,
      int newUniqueWeaponID,
      Modifier[] newMod, int[] newModLevel,
      bool newIsNoDrop, bool newIsNew )
    {
      int _nextIndex = this.getNextSlotIndex();
      if( _nextIndex >= 0 )
      {
        weapons[_nextIndex].Reset
          ( true, newOrigin, newWType, newBaseLevel,
            newInitAmmo, newMaxAmmo, newBaseWeight,
            newUniqueWeaponID,
            newMod, newModLevel, newIsNoDrop, newIsNew );
        return true;
      }
      return false;
    }

    // public - Set src in the first available-slot.
    public bool AddWeapon( Weapon src )
    {
      int _nextIndex = this.getNextSlotIndex();
      if( _nextIndex >= 0 )
      {
        // Copy brings the source's contents in, and SetExistance then forces the slot to count as
        // occupied.
        weapons[_nextIndex].Copy( src );
        weapons[_nextIndex].SetExistance( true );
        return true;
      }
      return false;
    }

    // private - Return first empty-slot.
    private int getNextSlotIndex()
    {
      for( int index = 0; index < this.weapons.Count; index++ )
      { if( !this.weapons[index].Exist ) return index; }
      return -1;
    }

    // public - Return a reference to the specified weapon.
    public Weapon GetWeaponRef( int weaponIndex )
    {
      return this.weapons[weaponIndex];
    }

    // public - Remove a weapon to there's no data.
    public void RemoveWeapon( int weaponIndex )
    {
      // Every equipment slot that holds this weapon is cleared before the weapon is marked gone,
      // so no slot points at an empty weapon.
      for( int index = 0; index < this.equipments.Count; index++ )
      {
        if( this.equipments[index].WeaponIndex == weaponIndex )
          this.UnequipWeapon( index );
      }
      this.weapons[weaponIndex].SetExistance( false );
    }

    // public - Return the number of the existing weapons.
    public int GetWeaponCount()
    {
      int _count = 0;
      for( int index = 0; index < this.weapons.Count; index++ )
      { if( this.weapons[index].Exist ) _count++; }
      return _count;
    }

    // public - Exchange 2 weapons.
    public void ExchangeWeapon( int weaponIndexA, int weaponIndexB )
    {
      // Data exchange and Copy.
      Weapon _temp = new Weapon( this.weapons[weaponIndexB] );
      this.weapons[weaponIndexB].Copy( this.weapons[weaponIndexA] );
      this.weapons[weaponIndexA].Copy( _temp );

      // Equip.
      for( int index = 0; index < this.equipments.Count; index++ )
      {
        if( this.equipments[index].WeaponIndex == weaponIndexA )
          this.equipments[index].WeaponIndex = weaponIndexB;
        else if( this.equipments[index].WeaponIndex == weaponIndexB )
          this.equipments[index].WeaponIndex = weaponIndexA;
      }
    }

    // public - Sort all weapons.
    // "0" : Type,Rarity,Ammo."1" : Rarity,Type,Ammo."2" : Ammo,Type,Rarity
    public void SortWeapons( int newOrder )
    {
      // Bubble-sort.

      List<int> _reality = new List<int>();
      // The sort reorders this index list and not the weapons. The weapons are copied into place
      // once at the end.
      for( int r = 0; r < this.weapons.Count; r++ )
      { _reality.Add( r ); }

      for( int c0 = 0; c0 < _reality.Count - 1; c0++ )
      {
        for( int c1 = _reality.Count - 1; c1 > c0; c1-- )
        {
          Weapon _wp0 = this.weapons[_reality[c1-1]];
          Weapon _wp1 = this.weapons[_reality[c1]];
          int _sort = -1;

          // Sort as No-Data.
          if( _sort == -1 && _wp0.Exist == true && _wp1.Exist == false )
            _sort = 0;
          if( _sort == -1 && _wp0.Exist == false && _wp1.Exist == true )
            _sort = 1;

          if( newOrder == 0 )
          {
            // Sort as Weapon-Type.
            if( _sort == -1 && _wp0.WType < _wp1.WType )
              _sort = 0;
            if( _sort == -1 && _wp0.WType > _wp1.WType )
              _sort = 1;
            // Sort as Weapon-Rarity.
            if( _sort == -1 && _wp0.GetRarity() > _wp1.GetRarity() )
              _sort = 0;
            if( _sort == -1 && _wp0.GetRarity() < _wp1.GetRarity() )
              _sort = 1;
            // Sort as Weapon-MaxAmmo.
            if( _sort == -1 && _wp0.InitAmmoCount > _wp1.InitAmmoCount )
              _sort = 0;
            if( _sort == -1 && _wp0.InitAmmoCount < _wp1.InitAmmoCount )
              _sort = 1;
          }
          if( newOrder == 1 )
          {
            // Sort as Weapon-Rarity.
            if( _sort == -1 && _wp0.GetRarity() > _wp1.GetRarity() )
              _sort = 0;
            if( _sort == -1 && _wp0.GetRarity() < _wp1.GetRarity() )
              _sort = 1;
            // Sort as Weapon-Type.
            if( _sort == -1 && _wp0.WType < _wp1.WType )
              _sort = 0;
            if( _sort == -1 && _wp0.WType > _wp1.WType )
              _sort = 1;
            // Sort as Weapon-MaxAmmo.
            if( _sort == -1 && _wp0.InitAmmoCount > _wp1.InitAmmoCount )
              _sort = 0;
            if( _sort == -1 && _wp0.InitAmmoCount < _wp1.InitAmmoCount )
              _sort = 1;
          }
          if( newOrder == 2 )
          {
            // Sort as Weapon-MaxAmmo.
            if( _sort == -1 && _wp0.InitAmmoCount > _wp1.InitAmmoCount )
              _sort = 0;
            if( _sort == -1 && _wp0.InitAmmoCount < _wp1.InitAmmoCount )
              _sort = 1;
            // Sort as Weapon-Type.
            if( _sort == -1 && _wp0.WType < _wp1.WType )
              _sort = 0;
            if( _sort == -1 && _wp0.WType > _wp1.WType )
              _sort = 1;
            // Sort as Weapon-Rarity.
            if( _sort == -1 && _wp0.GetRarity() > _wp1.GetRarity() )
              _sort = 0;
            if( _sort == -1 && _wp0.GetRarity() < _wp1.GetRarity() )
              _sort = 1;
          }

          if( _sort == 1 )
          {
            // Swap the indices instead of the weapon data.
            int _temp = _reality[c1];
            _reality[c1] = _reality[c1-1];
            _reality[c1-1] = _temp; 
          }
        }
      }

      // Copy weapons in new sort order.
      List<Weapon> _oldWeapons = new List<Weapon>();
      List<int> _equipRefs = new List<int>();
      for( int i = 0; i < this.weapons.Count; i++ )
      { _oldWeapons.Add( new Weapon( this.weapons[i] ) ); }
      for( int i = 0; i < this.equipments.Count; i++ )
      { _equipRefs.Add( this.equipments[i].WeaponIndex ); }
      // _reality[r] is the old position of the weapon that now sits at r. The equipment references
      // are remapped through the saved copy of the old indices.
      for( int r = 0; r < _reality.Count; r++ )
      {
        this.weapons[r].Copy( _oldWeapons[_reality[r]] );
        for( int i = 0; i < _equipRefs.Count; i++ )
        {
          if( this.equipments[i].WeaponIndex == _reality[r] )
            _equipRefs[i] = r;
        }
      }
      for( int i = 0; i < _equipRefs.Count; i++ )
      { this.equipments[i].WeaponIndex = _equipRefs[i]; }

    }

    // public - Return a reference to the specified equipment.
    public Equipment GetEquipRef( int eqIndex )
    { return this.equipments[eqIndex]; }

    // public - Return a reference to the specified weapon
    // that equiped on the specified equipment. 
    public Weapon GetEquipedWeaponRef( int eqIndex )
    {
      int _weaponIndex = this.equipments[eqIndex].WeaponIndex;
      // With nothing equipped this returns weapon 0 and not null. Callers must check WeaponIndex
      // or Exist.
      if( _weaponIndex < 0 ) return this.weapons[0];
      return this.weapons[_weaponIndex];
    }

    // public - Equip the specified weapon on the specified equipment.
    public void EquipWeapon( int eqIndex, int weaponIndex )
    {
      // A negative index or an empty weapon unequips the slot instead.
      if( weaponIndex < 0 ) { this.UnequipWeapon( eqIndex ); this.FillWithO2(); return; }
      if( !this.weapons[weaponIndex].Exist ) { this.UnequipWeapon( eqIndex ); this.FillWithO2(); return; }
      // A weapon may sit in only one equipment slot, so any other slot holding it is cleared
      // first.
      for( int e = 0; e < this.equipments.Count; e++ )
      {
        if( this.equipments[e].WeaponIndex == weaponIndex )
          this.UnequipWeapon( e );
      }
      this.equipments[eqIndex].WeaponIndex = weaponIndex;
      // Equipping fills the slot's ammo to the weapon's starting count.
      this.equipments[eqIndex].AmmoCount = this.weapons[weaponIndex].InitAmmoCount;
      if( this.selectedEquip < 0 )
        this.selectedEquip = eqIndex;
      // The weight freed or used by this change is filled with oxygen, so the total goes back to
      // 400.
      this.FillWithO2();
    }

    // public - Unequip a specified weapon.
    public void UnequipWeapon( int eqIndex )
    {
      // Selection moves to the next equipped slot. If there is none other than this one, it
      // becomes -1.
      if( this.selectedEquip == eqIndex ) this.selectedEquip = this.getNextSelection();
      if( this.selectedEquip == eqIndex ) this.selectedEquip = -1;
      this.equipments[eqIndex].WeaponIndex = -1;
      this.equipments[eqIndex].AmmoCount = 0;
      this.FillWithO2();
    }

    // public - Return "True" if the specified weapon type is used.
    public bool IsEquipedWeaponType( WeaponType wType )
    {
      for( int eqIndex = 0; eqIndex < this.equipments.Count; eqIndex++ )
      {
        if( this.equipments[eqIndex].WeaponIndex < 0 ) continue;
        if( this.weapons[this.equipments[eqIndex].WeaponIndex].WType == wType ) return true;
      }
      return false;
    }

    // public - Return the total weight. MAX of total = 400.
    public int GetTotalWeght()
    {
      int _totalWeight = 0;
      for( int eqIndex = 0; eqIndex < this.equipments.Count; eqIndex++ )
      { _totalWeight += this.GetWeaponWeight( eqIndex ); }
      _totalWeight += this.GetO2Weight();
      return _totalWeight;
    }

    // public - Return the total weight of all weapons.
    public int GetTotalWeaponWeight()
    {
      int _totalWeight = 0;
      for( int eqIndex = 0; eqIndex < this.equipments.Count; eqIndex++ )
      { _totalWeight += this.GetWeaponWeight( eqIndex ); }
      return _totalWeight;
    }

    // public - Return the weight of the specified weapon
    // that equiped on the specified equipment.  
    public int GetWeaponWeight( int eqIndex )
    {
      int _weaponIndex = this.equipments[eqIndex].WeaponIndex;
      if( _weaponIndex < 0 ) return 0;
      if( !this.weapons[_weaponIndex].Exist ) return 0;
      return this.weapons[_weaponIndex].GetActualWeight();
    }

    // public - Return the ammo-count of the specified weapon
    // that equiped on the specified equipment. 
    public int GetAmmoCount( int eqIndex )
    {
      int _weaponIndex = this.equipments[eqIndex].WeaponIndex;
      if( _weaponIndex < 0 ) return 0;
      return this.equipments[eqIndex].AmmoCount;
    }

    // public - Add "countChange" on the ammo-count of the specified weapon
    // that equiped on the specified equipment. 
    public bool IncreaseAmmoCount( int eqIndex, int countChange )
    {
      // Check args.
      int _weaponIndex = this.equipments[eqIndex].WeaponIndex;
      if( _weaponIndex < 0 ) return false;

      // Change count.
      this.equipments[eqIndex].AmmoCount += countChange;

      // Reconfigure.
      bool _can = true;
      if( this.equipments[eqIndex].AmmoCount < 0 ) { _can = false; }
      if( this.equipments[eqIndex].AmmoCount > this.weapons[_weaponIndex].MaxAmmoCount ) { _can = false; }
      if( this.GetTotalWeght() > 400 ) { _can = false; }

      // Rollback & return true or false.
      if( !_can ) { this.equipments[eqIndex].AmmoCount -= countChange; return false; }
      return true;
    }

    // public - Reset all equips' ammo-count to init value.
    public void ResetAmmoCount()
    {
      for( int eqIndex = 0; eqIndex < this.equipments.Count; eqIndex++ )
      {
        int _weaponIndex = this.equipments[eqIndex].WeaponIndex;
        if( _weaponIndex >= 0 && this.weapons[_weaponIndex].Exist )
        {
          this.equipments[eqIndex].AmmoCount = this.weapons[_weaponIndex].InitAmmoCount;
        }
      }
    }

    // Return Weight of the oxygen.
    public int GetO2Weight()
    { return this.o2Count; }

    // public - Set oxygen count directly.
    public void SetO2( int newO2 )
    { this.o2Count = newO2; }

    // public - Change off-set count of oxygen.
    public bool GainO2( int countChange )
    {
      // 1, Count up near amount, And check it.
      bool _can = false;
      // Oxygen is added one unit at a time and stops at the first unit that would go over 400. The
      // result is true if at least one unit was added. Zero or a negative amount adds nothing and
      // returns false.
      for( int i = 0; i < countChange; i++ )
      {
        this.o2Count += 1;
        bool _cantemp = true;
        if( this.GetTotalWeght() > 400 ) { _cantemp = false; }
        if( !_cantemp )
        {
          // If it can't, Stop count up. and return the result so far.
          this.o2Count -= 1;
          return _can;
        }
        else { _can = true; }
      }
      // If it can, Return true.
      return _can;
    }

    // public - Fill the remaining weight with oxygen.
    public void FillWithO2()
    {
      int _totalWeight = this.GetTotalWeght();
      // This brings the total to exactly 400 and can lower oxygen when the total is over 400.
      // Example: 250 of weapons and 100 of oxygen gives 50 more oxygen. Nothing here keeps the
      // oxygen from going below zero.
      this.o2Count += ( 400 - _totalWeight ) / 1;
    }

    // public - Return off-set count of oxygen.
    public int GetO2()
    { return this.o2Count; }

    // public - Return the selected weapon.
    public int GetSelectionIndex()
    {
      return this.selectedEquip;
    }

    // public - Return a reference to the selected weapon.
    public Weapon GetSelectedWeaponRef()
    {
      int _sel = this.selectedEquip;
      // With no selection this falls back to weapon 0, the same as GetEquipedWeaponRef.
      if( _sel < 0 ) return this.weapons[0];
      int _weaponIndex = this.equipments[_sel].WeaponIndex;
      if( _weaponIndex < 0 ) return this.weapons[0];
      return this.weapons[_weaponIndex];
    }

    // public - Select next weapon-equip.
    public void SelectNext()
    {
      this.selectedEquip = this.getNextSelection();
    }

    // public - Select previous weapon-equip.
    public void SelectPrev()
    {
      this.selectedEquip = this.getPrevSelection();
    }

    // private - Return the index of "Next" equip-weapon to select.
    private int getNextSelection()
    {
      int _index = this.selectedEquip;

      // Is there any equip to select?
      int _count = 0;
      for( int eqIndex = 0; eqIndex < this.equipments.Count; eqIndex++ )
      { if( this.equipments[eqIndex].WeaponIndex >= 0 ) _count++; }
      // The early return keeps the loop below from cycling forever when no slot is equipped.
      // Starting from -1, the next slot found is the first equipped one.
      if( _count == 0 ) return -1;

      while( true )
      {
        // Get next index.
        _index++;
        if( _index > this.equipments.Count - 1 ) _index = 0;

        // [WI] : index of equiped weapon.
        int _wi = this.equipments[_index].WeaponIndex;

        // If there are no weapon-equip there, skip.
        if( _wi < 0 ) continue;

        // Return it as established.
        return _index;
      }
    }

    // private - Return the index of "Previous" equip-weapon to select.
    private int getPrevSelection()
    {
      int _index = this.selectedEquip;

      // Is there any equip to select?
      int _count = 0;
      for( int eqIndex = 0; eqIndex < this.equipments.Count; eqIndex++ )
      { if( this.equipments[eqIndex].WeaponIndex >= 0 ) _count++; }
      if( _count == 0 ) return -1;

      while( true )
      {
        // Get previous index.
        _index--;
        // This wraps to the last slot. Starting from -1 it also begins at the last slot.
        if( _index < 0 ) _index = this.equipments.Count - 1;

        // [WI] : index of equiped weapon.
        int _wi = this.equipments[_index].WeaponIndex;

        // If there are no weapon-equip there, skip.
        if( _wi < 0 ) continue;

        // Return it as established.
        return _index;
      }
    }

    // public - Gain some ammo.
    public bool GainAmmo( WeaponType weaponType, int count )
    {
      // First, Check a Currently selected weapon.
      int _index = this.selectedEquip;
      // Ammo goes to the selected weapon first. Other matching slots are tried only if it took
      // none. Each unit is added separately, so as much fits as the limits allow.
      if( this.checkWeaponType( weaponType, _index ) )
      {
        bool _can = false;
        for( int c = 0; c < count; c++ )
        {
          if( this.IncreaseAmmoCount( _index, 1 ) ) _can = true;
        }
        if( _can ) return true;
      }
      
      // Second, Check any equip (First available index)
      for( int i = 0; i < this.equipments.Count; i++ )
      {
        _index = i;
        if( this.checkWeaponType( weaponType, _index ) )
        {
          bool _can = false;
          for( int c = 0; c < count; c++ )
          {
            if( this.IncreaseAmmoCount( _index, 1 ) ) _can = true;
          }
          if( _can ) return true;
        }
      }

      // If lose a chance, return "false".
      return false;
    }

    // private - Check the weapon-type of the equiped weapon.
    private bool checkWeaponType( WeaponType weaponType, int index )
    {
      if( index < 0 )
        return false;
      if( this.GetEquipRef( index ).WeaponIndex < 0 )
        return false;
      if( !this.GetEquipedWeaponRef( index ).Exist )
        return false;
      if( this.GetEquipedWeaponRef( index ).WType != weaponType )
        return false;
      return true;
    }

    // public - Lose some ammo.
    public bool LoseAmmo( int count )
    {
      // First, Check a Currently selected weapon.
      int _index = this.selectedEquip;
      
      if( _index < 0 )
        return false;
      if( this.GetEquipRef( _index ).WeaponIndex < 0 )
        return false;
      if( !this.GetEquipedWeaponRef( _index ).Exist )
        return false;
      // All or nothing: if there is too little ammo, none is used.
      if( this.equipments[_index].AmmoCount < count )
        return false;
      this.equipments[_index].AmmoCount -= count;
      return true;
    }

    // public - Begin reload.
    public bool BeginReload( float newReloadTime )
    {
      int _index = this.selectedEquip;

      if( _index < 0 )
        return false;
      if( this.GetEquipRef( _index ).WeaponIndex < 0 )
        return false;
      if( !this.GetEquipedWeaponRef( _index ).Exist )
        return false;
      // ReloadTime counts down toward 0, and ReloadTimeMax keeps the starting length for display
      // or ratio.
      this.equipments[_index].ReloadTimeMax = newReloadTime;
      this.equipments[_index].ReloadTime = newReloadTime;
      return true;
    }

    // public - Update reload.
    public void UpdateReload( float subTime )
    {
      for( int i = 0; i < this.equipments.Count; i++ )
      {
        int _weaponIndex = this.equipments[i].WeaponIndex;
        if( _weaponIndex >= 0 )
        if( this.weapons[_weaponIndex].Exist )
        {
          // Reload runs down for every equipped weapon, not only the selected one.
          this.equipments[i].ReloadTime =
            Rat.Calcu.GetCloseTo( this.equipments[i].ReloadTime, 0.0f, subTime );
        }
      }
    }

  }

}
