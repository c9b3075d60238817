/*
 * Draws the player craft's health as a row of cells worth 100 each plus an O2 bar, and plays heal
 * and health-upgrade animations. updateImpl dispatches on mode each frame. BeginRecovery and
 * BeginUpgradeHealth enter an effect mode and reset the shared counters CurrentTime, EffectCount
 * and O2EffectTime. The heal effect only sets IsFinishEffect, read through HasEndedEffect, and
 * stays in its mode until ReturnToNormal is called. The upgrade effect calls ReturnToNormal
 * itself.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core.Graphics;

using Marine;
using Marine.Actor;
using Marine.Gear;
using Marine.View;
using Rat;
using Rat.Wnd;

namespace Marine.View {
	public class CraftStatusView : WindowBase {
		public const int HealthMax = 30;

		public List<CraftHealth> Health = new List<CraftHealth>();
		private CraftO2Bar O2Bar = new CraftO2Bar();

		private int LastHealth;
		private int EffectCount;
		private float O2EffectTime;

		private enum MODE {
			NORMAL,
			HEAL_EFFECT,
			DEFFENCE_UP_EFFECT,
		}

		private MODE mode = MODE.NORMAL;

		private PlayerCraft craftRef;
		private Inventory inventoryRef;

		private float CurrentTime;
		private float TimeAfterHealEffect;
		private bool IsFinishEffect;

		public CraftStatusView(PlayerCraft craft, Inventory newInventoryRef)
			: base() {

			this.HasSprite = false;
			this.PosX = 0;
			this.PosY = 544;
			this.InitialEffectTime = 0.2f;
			this.EffectTime = this.InitialEffectTime;

			this.craftRef = craft;
			this.inventoryRef = newInventoryRef;
			this.TimeAfterHealEffect = 0;

			int player_health = this.craftRef.MaxHealth;

			// Cells sit 26 apart from x 70; a cell is hidden once MaxHealth runs out, leaving
			// floor(MaxHealth / 100) visible: with 900, cell 8 leaves 0 and stays, cell 9 leaves
			// -100 and hides.
			for (int i = 0; i < CraftStatusView.HealthMax; i++) {
				CraftHealth add_health = new CraftHealth();
				add_health.PosX = 70 + 26 * i;
				add_health.PosY = -33;
				add_health.Mount = this;
				Health.Add(add_health);
				this.SubWindow.Add(add_health);

				player_health -= 100;
				if (player_health < 0) {
					add_health.Hide();
				}
			}

			setHealth(craftRef.Health, craftRef.Health);
			LastHealth = craftRef.Health;

			CraftHealthIcon cI = new CraftHealthIcon();
			cI.Mount = this;
			cI.PosX = 35;
			cI.PosY = -33;
			this.SubWindow.Add(cI);

			O2Bar.PosX = 50;
			O2Bar.PosY = -80;
			O2Bar.Mount = this;
			this.SubWindow.Add(O2Bar);

			CraftO2Icon cOI = new CraftO2Icon();
			cOI.Mount = this;
			cOI.PosX = 35;
			cOI.PosY = -77;
			this.SubWindow.Add(cOI);
		}

		/// <summary>
		/// Each cell gets the health left after earlier cells; a cell emptied by this change clamps
		/// the rest to 0, so new 250 with old 400 passes 250, 150, 50, 0, then -100 once old
		/// reaches 0.
		/// </summary>
		protected void setHealth(int new_health, int old_health) {
			foreach (CraftHealth craftHealth in Health) {
				craftHealth.setValue(new_health);

				new_health -= 100;
				old_health -= 100;
				if (new_health <= 0 && old_health > 0) {
					new_health = 0;
				}
			}
		}

		protected void updateNormal(float subTime) {
			// For one second after the heal effect all cells stay full; LastHealth is untouched,
			// so afterwards cells are redrawn only if Health differs from it.
			if (TimeAfterHealEffect > 0) {
				setHealth(Health.Count * 100, 0);
				TimeAfterHealEffect -= subTime;
			} else {
				if (LastHealth != craftRef.Health) {
					setHealth(craftRef.Health, LastHealth);
					LastHealth = craftRef.Health;
				}
			}

			// O2 capacity shrinks with carried weapon weight: a total of 120 gives a maximum of
			// 280.
			int o2 = (400 - inventoryRef.GetTotalWeaponWeight());
			O2Bar.setValue(inventoryRef.GetO2(), o2);
		}
		
		protected void updateHeal(float subTime) {
			if (IsFinishEffect) {
				return;
			}

			bool isEndedHealthEffect = false;
			bool isEndedO2Effect = false;

			CurrentTime += subTime;

			// Cells switch to effect mode 1 one at a time, each after more than 0.05 seconds, with
			// EffectCount as the next cell's index.
			if (Health.Count > EffectCount) {
				if (CurrentTime > 0.05f) {
					Health[EffectCount].setEffectMode(1);
					EffectCount += 1;
					CurrentTime = 0;
				}
			} else {
				isEndedHealthEffect = true;
			}

			// Meanwhile the O2 bar fills over 1.5 seconds from 33 to the current O2 and is never
			// shown below 33.
			if (O2EffectTime < 1.5f) {
				O2EffectTime += subTime;
				float o2 = VSDefs.Anim.linner(33, inventoryRef.GetO2(), O2EffectTime, 1.5f);
				if (o2 < 33) { o2 = 33; }
				int maxO2 = (400 - inventoryRef.GetTotalWeaponWeight());
				O2Bar.setValue((int)o2, maxO2);
			} else {
				isEndedO2Effect = true;
			}

			if (isEndedHealthEffect) {
				if (isEndedO2Effect) {
					TimeAfterHealEffect = 1;
					IsFinishEffect = true;
				}
			}
		}

		protected void updateDefUp(float subTime) {
			switch (EffectCount) {
				// EffectCount is a step counter here: reveal unlocked cells in effect mode 2, wait
				// until all cells return to mode 0, then finish.
				case 0:
					int restHealth = craftRef.MaxHealth;
					foreach (CraftHealth health in Health) {
						if (health.Visible == false) {
							health.setEffectMode(2);
							health.Show();
						}
						restHealth -= 100;
						if (restHealth <= 0) {
							break;
						}
					}
					EffectCount = 1;
					break;
				case 1:
					foreach (CraftHealth health in Health) {
						if (health.getEffectMode() != 0) {
							return;
						}
					}
					EffectCount = 2;
					break;
				case 2:
					// LastHealth 0 makes the next normal update redraw every cell from the craft's
					// Health, unless that Health is 0.
					LastHealth = 0;
					EffectCount = 3;
					IsFinishEffect = true;
					ReturnToNormal();
					break;
				default:
					break;
			}
		}

		protected override void updateImpl(float subTime) {
			switch (mode) {
				case MODE.NORMAL:
					updateNormal(subTime);
					break;
				case MODE.HEAL_EFFECT:
					updateHeal(subTime);
					break;
				case MODE.DEFFENCE_UP_EFFECT:
					updateDefUp(subTime);
					break;
				default:
					break;
			}
		}

		public void BeginRecovery() {

			mode = MODE.HEAL_EFFECT;

			CurrentTime = 0;
			EffectCount = 0;
			O2EffectTime = 0;
			TimeAfterHealEffect = 0;
			// All cells are shown full at once before the per-cell effect plays.
			setHealth(Health.Count * 100, 0);
			IsFinishEffect = false;
			O2Bar.clearRedValue();
		}
		public void BeginUpgradeHealth() {
			mode = MODE.DEFFENCE_UP_EFFECT;
			CurrentTime = 0;
			EffectCount = 0;
			O2EffectTime = 0;
			TimeAfterHealEffect = 0;
			IsFinishEffect = false;
		}

		public Boolean HasEndedEffect() {
			return IsFinishEffect;
		}

		public void ReturnToNormal() {
			mode = MODE.NORMAL;
		}
	}
}
