/*
 * Runs the weapon-management screen, where the player browses the stock grid, sorts it and deletes
 * weapons after confirmation. DoStart slides the registered views in and enters SelectWeapon;
 * updateImpl then handles grid movement, sorting, delete requests and closing. While the nested
 * yes/no dialog is shown, the phase is ValidateDel. Closing starts the slide-out and sets the
 * Close phase, and IsFinished becomes true once every view has stopped moving. The nested
 * ValidateDel dialog is also used by the assembly screen.
 */
using System.Collections.Generic;

using Rat.Wnd;
using Rat.Inp;

using Marine.Gear;

namespace Marine.View
{
	public enum InventManagePhase
	{
		SelectWeapon,
		ValidateDel,
		Close,
	}

	public class InventManageView : WindowBase ,IMainMenuItem
	{

		/// <summary>
		/// Passed to the stock grid together with 4 when it is built.
		/// </summary>
		public static int SlotColSize = 6;

		private InventManagePhase phase;

		private Inventory inventoryRef;

		private InventManageItemStacksView Store;

		private ValidateDel YesNoDialog;

		/// <summary>
		/// Sort key for the next Triangle press, cycling 0, 1, 2.
		/// </summary>
		private int SortOrder = 0;

		/// <summary>
		/// Views that slide together; GoMotion and IsFinished use only this list, so the dialog is
		/// not part of it.
		/// </summary>
		private List<DelayLinnerView> Views = new List<DelayLinnerView>();

		private ItemInfoView InfoView = new ItemInfoView();

		private StoreInventStatusView StatusView = new StoreInventStatusView();

		public InventManageView(Inventory newInventoryRef, bool firstTime)
			: base()
		{
			inventoryRef = newInventoryRef;

			//------------------------------------------------

			Store = new InventManageItemStacksView(inventoryRef, SlotColSize, 4);
			Store.setX(0 - 1500, 216+144);
			Store.setY(279);

			Store.DelayTime = 0.2f;
			Store.SpanTime = 0.5f;
			Store.Mount = this; SubWindow.Add(Store);

			Views.Add(Store);

            // The grid is the only input target here, so it is active from the start.
            Store.Core.SetActive(true);

			//------------------------------------------------

			InfoView.setX(0 + 1500, 634);
			InfoView.setY(70);

			InfoView.DelayTime = 0.5f;
			InfoView.SpanTime = 0.5f;
			InfoView.Mount = this; SubWindow.Add(InfoView);

			Views.Add(InfoView);

			//----------------------------------------		

			StatusView.setX(0 + 1500, 480);
			StatusView.setY(272);

			StatusView.DelayTime = 0.0f;
			StatusView.SpanTime = 0.5f;
			StatusView.Mount = this; SubWindow.Add(StatusView);

			Views.Add(StatusView);

			StatusView.ChangeMode(StoreInventStatusView.Mode.WEAPON);

			//----------------------------------------		

			StoreInventTitleView StTitle = new StoreInventTitleView(StoreInventTitleView.MODE.MANAGE);

			StTitle.setX(0 - 1000, 480);
			StTitle.setY(272);

			StTitle.DelayTime = 0.1f;
			StTitle.SpanTime = 0.5f;
			StTitle.Mount = this; SubWindow.Add(StTitle);

			Views.Add(StTitle);

			//----------------------------------------
			YesNoDialog = new ValidateDel(this); SubWindow.Add(YesNoDialog);
			YesNoDialog.Hide();
			YesNoDialog.PosX = 480f;
			YesNoDialog.PosY = 272f;

            // Fills the info panel for the initial grid cursor before the screen appears.
            UpdateInfo();
		}

		protected override void updateImpl(float subTime)
		{
			// While the dialog is open, only dialog input is handled: Up and Down choose row 0 or
			// 1, Enter removes the weapon under the grid cursor only on row 1, and both Enter and
			// Cancel return to SelectWeapon.
			if (phase == InventManagePhase.ValidateDel)
			{
				if (GPad.Instance().CheckTrigUp())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
					YesNoDialog.CurrsorIdx = 0;
				}

				if (GPad.Instance().CheckTrigDown())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
					YesNoDialog.CurrsorIdx = 1;
				}

				if (MarineInput.CheckTrigEnter())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);
					if (YesNoDialog.CurrsorIdx == 1)
					{
						inventoryRef.RemoveWeapon(Store.Core.CurrsorIdx);

                        // Refreshed before the grid reloads, so the info reads the cursor cell
                        // after removal.
                        UpdateInfo();

                        Store.Core.UpdateArms();
					}
					phase = InventManagePhase.SelectWeapon;
					YesNoDialog.Hide();
				}

				if (MarineInput.CheckTrigCancel())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.BackID, 0.7f);
					phase = InventManagePhase.SelectWeapon;
					YesNoDialog.Hide();
					return;
				}
			}
			else if (phase == InventManagePhase.SelectWeapon)
			{
				if (GPad.Instance().CheckTrigUp())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
					Store.Core.MoveCurrsorY(-1);
                    UpdateInfo();
				}

				if (GPad.Instance().CheckTrigDown())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
					Store.Core.MoveCurrsorY(1);
                    UpdateInfo();
				}

				if (GPad.Instance().CheckTrigLeft())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
					Store.Core.MoveCurrsorX(-1);
                    UpdateInfo();
				}

				if (GPad.Instance().CheckTrigRight())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
					Store.Core.MoveCurrsorX(1);
                    UpdateInfo();
				}

				// Enter and Square both start a delete request.
				if (MarineInput.CheckTrigEnter() || GPad.Instance().CheckTrigSquare() == true)
				{
					var weapon = inventoryRef.GetWeaponRef(Store.Core.CurrsorIdx);
					if (weapon != null && weapon.Exist == true)
					{
						bool equipped = false;
						// A weapon held in any of the four equipment slots, or flagged IsNoDrop,
						// is refused with the cancel sound instead of opening the dialog.
						for (int i = 0; i < 4; i++)
						{
							if (inventoryRef.GetEquipRef(i).WeaponIndex== Store.Core.CurrsorIdx)
							{
								equipped = true;
								break;
							}
						}

						if(weapon.IsNoDrop == true)
                        {
							equipped = true;
                        }

						if (equipped == false)
						{
							Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);
							phase = InventManagePhase.ValidateDel;

							YesNoDialog.SetWeaponName(inventoryRef.GetWeaponRef(Store.Core.CurrsorIdx).Name);
							YesNoDialog.Show();
						}
						else
						{
							Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.CancelID, 0.7f);
						}
					}
				}

				if (GPad.Instance().CheckTrigTriangle())
				{
					//ソート
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);
					
					// The current key is used before advancing, so successive presses sort with 0,
					// 1, 2, 0 and so on.
					inventoryRef.SortWeapons( SortOrder );
					SortOrder++;
					if (SortOrder >= 3)
					{
						SortOrder = 0;
					}

					Store.Core.UpdateArms();

                    UpdateInfo();
				}

				// Cancel and Start both start the slide-out and set Close; the caller then waits
				// on IsFinished.
				if ( MarineInput.CheckTrigCancel() )
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.BackID, 0.7f);
					GoMotion(false);
					phase = InventManagePhase.Close;
				}

				if (GPad.Instance().CheckTrigStart())
				{
					//メインメニュー終了
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.BackID, 0.7f);
					GoMotion(false);
					phase = InventManagePhase.Close;
					return;
				}
			}
		}

		public void DoStart()
		{
			GoMotion(true);
		}

		protected void GoMotion(bool is_in_motion)
		{
			foreach (DelayLinnerView view in Views)
			{
				if (is_in_motion)
				{
					view.goInMotion();
				}
				else
				{
					view.goOutMotion();
				}
			}

			// Only the in-motion changes phase, which reopens weapon selection; on the out-motion
			// the caller sets Close itself.
			if (is_in_motion)
			{
				phase = InventManagePhase.SelectWeapon;
			}
		}

        /// <summary>
        /// Shows the weapon under the grid cursor, or clears the info panel with null when the
        /// cursor index is negative.
        /// </summary>
        protected void UpdateInfo()
        {

            //そのそのアイテムを取得
            int storeIdx = Store.Core.CurrsorIdx;
            Weapon info = null;
            if (storeIdx >= 0)
            {
                info = inventoryRef.GetWeaponRef(storeIdx);
            }
            InfoView.UpdateStatus(info);
        }

		
		/// <summary>
		/// True only after Close is set and every view in Views has finished its motion.
		/// </summary>
		public bool IsFinished()
		{
			if (phase == InventManagePhase.Close)
			{
				bool okFlag = true;

				foreach (DelayLinnerView view in Views)
				{
					if (view.IsFinish == false)
					{
						okFlag = false;
						break;
					}
				}

				return okFlag;
			}

			return false;
		}


        //====================================

        public class ValidateDel : WindowBase
        {

            /// <summary>
            /// 0 is the keep row and 1 the remove row; callers set it directly and updateImpl
            /// clamps it to 0..1.
            /// </summary>
            public int CurrsorIdx;

            private Currsor Cur;


            private TextView Msg;

            /// <summary>
            /// Green half-transparent highlight bar, drawn from the blank sprite region, that marks
            /// the chosen dialog row.
            /// </summary>
            private class Currsor : WindowBase
            {

				public Currsor(WindowBase mount_src, int x, int y)
				{

					MeshName = "ViewSprite";

					HasSprite = true;

					SpriteU = VSDefs.Blank.U;
					SpriteV = VSDefs.Blank.V;
					UWidth = VSDefs.Blank.W;
					VWidth = VSDefs.Blank.H;

					Left = -200;
					Right = 120;

					Top = 10;
					Bottom = -10;

					Mount = mount_src;

					PosX = x;
					PosY = y;
				}
            }

			public ValidateDel( WindowBase mount_src ) : base()
			{
				//--------------
				InventoryMatView Mat = new InventoryMatView(this, InventoryMatView.MatType.VALIDATE_DEL);

				SubWindow.Add(Mat);

				// Built at X -50; its Y is set every frame from CurrsorIdx.
				Cur = new Currsor(this, -50, 0);
				Cur.ColorA = 0.5f;
				Cur.ColorR = 0f;
				Cur.ColorG = 1f;
				Cur.ColorB = 0f;

				SubWindow.Add(Cur);

				//----

				Msg = new TextView();
				Msg.PosX = -270;
				Msg.PosY = 20;
				Msg.Text = "";
				Msg.Mount = this;
				Msg.ColorA = Msg.ColorR = Msg.ColorG = Msg.ColorB = 1f;
				Msg.ScaleX = Msg.ScaleY = 1.5f;

				SubWindow.Add(Msg);

				

				//----

				TextView ITV02 = new TextView();
				ITV02.PosX = -250;
				ITV02.PosY = -20;
				ITV02.Text = Language.Words["武器破棄取消"]; //"武器を破棄しない";
				ITV02.Mount = this;
				ITV02.ColorA = ITV02.ColorR = ITV02.ColorG = ITV02.ColorB = 1f;
				ITV02.ScaleX = ITV02.ScaleY = 1.5f;

				SubWindow.Add(ITV02);

				ITV02 = new TextView();
				ITV02.PosX = -250;
				ITV02.PosY = -50;
				ITV02.Text = Language.Words["武器破棄許可"]; ;//"武器を破棄する";
				ITV02.Mount = this;
				ITV02.ColorA = ITV02.ColorR = ITV02.ColorG = ITV02.ColorB = 1f;
				ITV02.ScaleX = ITV02.ScaleY = 1.5f;

				SubWindow.Add(ITV02);
			}

			/// <summary>
			/// The message is the weapon name followed by the localized confirmation suffix.
			/// </summary>
			public void SetWeaponName(string name)
			{
				Msg.Text = name + Language.Words["武器破棄確認"]; //"を破棄しますか？";
			}


			protected override void updateImpl(float subTime)
			{
				// Clamping keeps out-of-range values set from outside on the two rows.
				if (CurrsorIdx < 0)
					CurrsorIdx = 0;

				if (CurrsorIdx > 1)
					CurrsorIdx = 1;

				// Row 0 puts the bar at Y -10 and row 1 at Y -40, 30 units apart like the two
				// option texts at -20 and -50.
				Cur.PosY = -10-30*CurrsorIdx;
			}

			public override void Show()
			{
				base.Show();
				// Each opening starts on row 0, so pressing Enter at once keeps the weapon.
				CurrsorIdx = 0;
			}
        }

	}
}
