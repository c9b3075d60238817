/*
 * Shows one weapon's icon, name, description, rarity, mods, weight and starting ammo in a panel
 * that slides in and out. DelayLinnerView supplies the motion, advanced each frame by
 * updateDelayLinner. goInMotion moves the view from start to target after DelayTime, and
 * goOutMotion moves it back. ItemInfoView builds its sprites and text children once in the
 * constructor. UpdateStatus then fills or hides them for a weapon, and updateImpl runs the slide
 * while scaling the panel from the effect timer.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat;
using Rat.Wnd;
using Marine;
using Marine.Gear;

namespace Marine.View
{
	/// <summary>
	/// Moves along a straight path through Init, InMotion, StayView, OutMotion and Finish; nothing
	/// moves until goInMotion, and the exit runs the entry path backwards, from target to start.
	/// </summary>
	public class DelayLinnerView : WindowBase
	{
		private enum PType
		{
			Init,
			InMotion,
			StayView,
			OutMotion,
			Finish,
		}

		private PType Phase;

		private float CurrentTime;
		private float TargetX;
		private float TargetY;
		private float StartX;
		private float StartY;

		public float SpanTime = 0.7f;
		public float DelayTime;

		public bool IsStay
		{
			get 
			{
				if (Phase == PType.StayView){
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Hidden views count as finished, so updateDelayLinner leaves them alone.
		/// </summary>
		public bool IsFinish
		{
			get 
			{
				if (Phase == PType.Finish || Visible == false){
					return true;
				}
				return false;
			}
		}

		public DelayLinnerView()
		{
			Phase = PType.Init;
		}

		public void goOutMotion()
		{
			// A view whose entry never began stays in Init instead of playing an exit.
			if (Phase == PType.Init) {
				return;
			}
			Phase = PType.OutMotion;
			CurrentTime = 0;
		}

		public void goInMotion()
		{
			Phase = PType.InMotion;
			CurrentTime = 0;
		}

		/// <summary>
		/// The view jumps to the start value at once; the one-argument form makes start and target
		/// equal, so that axis does not move.
		/// </summary>
		public void setX(float start_x, float target_x)
		{
			TargetX = target_x;
			StartX = start_x;
			this.PosX = StartX;
		}

		public void setX(float x)
		{
			this.setX(x, x);
		}

		public void setY(float start_y, float target_y)
		{
			TargetY = target_y;
			StartY = start_y;
			this.PosY = StartY;
		}

		public void setY(float y)
		{
			this.setY(y, y);
		}

		public void updateDelayLinner(float subtime)
		{
			if (IsStay == true || IsFinish == true) {
				return;
			}

			if (Phase == PType.InMotion) {
				updateInMotion(subtime);
				return;
			}

			if (Phase == PType.OutMotion) {
				updateOutMotion(subtime);
				return;
			}
		}

		private void updateInMotion(float subtime)
		{
			CurrentTime += subtime;
			// DelayTime is subtracted only on entry, so cur is negative during the wait; with
			// DelayTime 0.3 and SpanTime 0.7 the view reaches StayView once CurrentTime passes
			// 1.0.
			float cur = CurrentTime - DelayTime;

			PosX = VSDefs.Anim.sub(StartX, TargetX, cur, SpanTime);
			PosY = VSDefs.Anim.sub(StartY, TargetY, cur, SpanTime);

			if (cur > SpanTime) {
				Phase = PType.StayView;
			}
		}

		private void updateOutMotion(float subtime)
		{
			CurrentTime += subtime;
			// The exit has no delay and reaches Finish once SpanTime has passed.
			float cur = CurrentTime;

			PosX = VSDefs.Anim.add(TargetX, StartX, cur, SpanTime);
			PosY = VSDefs.Anim.add(TargetY, StartY, cur, SpanTime);

			if (cur > SpanTime) {
				Phase = PType.Finish;
			}
		}
	}

	public class ItemInfoView : DelayLinnerView
	{
		/// <summary>
		/// These children are created once and reused; UpdateStatus only changes their content and
		/// visibility.
		/// </summary>
		ItemIconView IconView = new ItemIconView(0, false, false);
		TextView TitleView = new TextView();
		TextView DescView = new TextView();
		RarityView Rarity = new RarityView(7);
		InventorySlotView Slot = new InventorySlotView();

		AdditionalView Additional = new AdditionalView(AdditionalView.Mode.ItemInfo);
		ItemNumberView WeightNum = new ItemNumberView(4, false, false);
		ItemNumberView BulletNum = new ItemNumberView(3, false, false);
		List<TextView> AdditionalDescs = new List<TextView>();
		TextView CostLab = new TextView();

		public ItemInfoView()
		{
			// The panel spans 200 right and 200 down from its origin, anchored right and bottom,
			// and draws no sprite of its own; every visual is a child window.
			this.MeshName = "ViewSprite";
			this.Left = 0;
			this.Right = 200;
			this.Bottom = -200;
			this.Top = 0;
			this.HasSprite = false;
			this.ScaleX = 1;
			this.ScaleY = 1;
			this.AlignH = Rat.AlignH.Right;
			this.AlignV = Rat.AlignV.Bottom;
			this.InitialEffectTime = 0.2f;
			this.EffectTime = this.InitialEffectTime;

			InventoryMatView mat = new InventoryMatView(this, InventoryMatView.MatType.INFO);
			SubWindow.Add(mat);

			// Slot and IconView share the position (69, 75), so the icon sits on the slot frame.
			Slot.Mount = this;
			Slot.PosX = 69;
			Slot.PosY = 75;
			VSDefs.Color.SetCol(Slot, VSDefs.Color.COL_ID.LITE_BLUE);
			this.SubWindow.Add(Slot);

			IconView.Mount = this;
			IconView.PosX = 69;
			IconView.PosY = 75;
			SubWindow.Add(IconView);

			BulletBg bb = new BulletBg(this, 51, 10);
			SubWindow.Add(bb);

			WeightBg wb = new WeightBg(this, 34, -40);
			SubWindow.Add(wb);

			// Four title bars, one near each label sprite added later: rarity, name, description
			// and additional.
			TittleBg tb;

			tb = new TittleBg(this, 180, 116);
			SubWindow.Add(tb);

			tb = new TittleBg(this, 170, 83);
			SubWindow.Add(tb);

			tb = new TittleBg(this, 159, 45);
			SubWindow.Add(tb);

			tb = new TittleBg(this, 140, -15);
			SubWindow.Add(tb);

			// Mod-row backgrounds step 7 right and 23 up: row 0 at (113, -104), row 3 at (134,
			// -35).
			for (int i = 0; i < 4; ++i)
			{
				AdditionalBg ab = new AdditionalBg(this, 113 + 7 * i, -104 + i*23);
				SubWindow.Add(ab);
			}

			TitleView.Mount = this;
			TitleView.PosX = 138;
			TitleView.PosY = 50;
			TitleView.ScaleX = 1.5f;
			TitleView.ScaleY = 1.5f;
			SubWindow.Add(TitleView);

			DescView.Mount = this;
			DescView.PosX = 130;
			DescView.PosY = 17;
			DescView.ScaleX = 1;
			DescView.ScaleY = 1;
			SubWindow.Add(DescView);

			Rarity.Mount = this;
			Rarity.PosX = 240;
			Rarity.PosY = 18;
			Rarity.ScaleX = Rarity.ScaleY = 0.8f;
			SubWindow.Add(Rarity);

			Additional.Mount = this;
			Additional.PosX = 113;
			Additional.PosY = -34;
			SubWindow.Add(Additional);

			WeightNum.Mount = this;
			WeightNum.PosX = 16;
			WeightNum.PosY = -48;
			WeightNum.ScaleX = 0.45f;
			WeightNum.ScaleY = 0.45f;
			WeightNum.ColumnSpan = -6;
			// Placeholder values until a weapon is shown; the weight stays hidden until
			// UpdateStatus shows it.
			WeightNum.SetNumber("x888");
			WeightNum.Hide();
			SubWindow.Add(WeightNum);

			BulletNum.SetNumber("x99");
			BulletNum.PosX = 23;
			BulletNum.PosY = 2;
			BulletNum.ScaleX = 0.72f;
			BulletNum.ScaleY = 0.72f;
			BulletNum.ColumnSpan = -6;
			BulletNum.Mount = this;
			SubWindow.Add(BulletNum);

			TexRarity tr = new TexRarity(this, 156, 115);
			SubWindow.Add(tr);

			TexTitle tt = new TexTitle(this, 147, 82);
			SubWindow.Add(tt);

			TexDescription td = new TexDescription(this, 159, 44);
			SubWindow.Add(td);

			TexAdditional ta = new TexAdditional(this, 132, -14);
			SubWindow.Add(ta);

			// The ammo label sprite depends on the language, TexBullet for Japanese and TexAmmo
			// otherwise, each at its own offset.
			if(Language.ID == LanguageID.Japanese) {
				TexBullet tx = new TexBullet(this, 47, 20);
				SubWindow.Add(tx);
			} else {
				TexAmmo te = new TexAmmo(this, 38, 21);
				SubWindow.Add(te);
			}

			// Text rows run the other way, 7 left and 23 down, so text row i sits 2 right and 6
			// below background row 3 - i: text 0 at (136, -41) pairs with background 3 at (134,
			// -35).
			for (int i = 0; i < 4; ++i)
			{
				TextView textView = new TextView();
				textView.Mount = this;
				textView.PosX = 136 - 7 * i;
				textView.PosY = -41 - 23 * i;
				textView.ScaleX = 0.9f;
				textView.ScaleY = 0.9f;
				AdditionalDescs.Add(textView);
				SubWindow.Add(textView);
			}
		}

		public void UpdateStatus(Weapon weapon) {
			// A null or non-existent weapon empties the panel: children hide, rarity is set to 0
			// and the slot gets rank colour 0.
			if (weapon == null || weapon.Exist == false) {
				IconView.Hide();
				TitleView.Hide();
				DescView.Hide();
				Rarity.SetRarity(0);
				Additional.Hide();
				BulletNum.Hide();
				WeightNum.Hide();
				VSDefs.Color.SetRankCol(Slot, 0);

				foreach (TextView descView in AdditionalDescs) {
					descView.Hide();
				}

			} else {

				IconView.Show();
				TitleView.Show();
				DescView.Show();
				Additional.Show();
				BulletNum.Show();
				WeightNum.Show();

				foreach (TextView descView in AdditionalDescs) {
					descView.Show();
				}
	
				IconView.SetIconIndex(weapon.GetIconIndex());
				TitleView.Text = (weapon.Name == null ? "n/a" : weapon.Name);
				// Two-character backslash-n sequences in the description become real line breaks.
				String weaponDesc = weapon.Description.Replace("\\n", "\n");
				DescView.Text = weaponDesc;
				int rarity = weapon.GetRarity();

				
				// Rarity is shifted by one so 0 stays for the empty slot; a weapon of rarity 0
				// shows as 1.
				Rarity.SetRarity(rarity + 1);
				VSDefs.Color.SetRankCol(Slot, rarity + 1);

				Additional.SetIcon(weapon.Mods, weapon.ModLevels);
				AdditionalView.SetDesc(AdditionalDescs, weapon.Mods, weapon.ModLevels);
				
				// Right-aligned widths keep the strings as long as the placeholders: weight 45
				// becomes " 45g" and ammo 7 becomes "x 7".
				WeightNum.SetNumber(String.Format("{0,3}g", weapon.GetActualWeight()));
				BulletNum.SetNumber(String.Format("x{0,2}", weapon.InitAmmoCount));
			}
		}

		protected override void updateImpl(float subTime) {
			this.updateDelayLinner(subTime);
			// Scale follows the effect timer: with InitialEffectTime 0.2, EffectTime 0.2 gives 0,
			// 0.1 gives 0.5 and 0 gives full size.
			this.ScaleX = 1 - 1 * this.EffectTime / this.InitialEffectTime;
			this.ScaleY = 1 - 1 * this.EffectTime / this.InitialEffectTime;
		}

		/// <summary>
		/// Each sprite helper copies one region from VSDefs.ItemInfo and centres it on (x, y)
		/// relative to its mount.
		/// </summary>
		private class BulletBg : WindowBase {
			public BulletBg(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.BulletBg.U;
				SpriteV = VSDefs.ItemInfo.BulletBg.V;
				UWidth = VSDefs.ItemInfo.BulletBg.W;
				VWidth = VSDefs.ItemInfo.BulletBg.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class WeightBg : WindowBase {
			public WeightBg(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.WeightBg.U;
				SpriteV = VSDefs.ItemInfo.WeightBg.V;
				UWidth = VSDefs.ItemInfo.WeightBg.W;
				VWidth = VSDefs.ItemInfo.WeightBg.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class TittleBg : WindowBase {
			public TittleBg(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TitlleBg.U;
				SpriteV = VSDefs.ItemInfo.TitlleBg.V;
				UWidth = VSDefs.ItemInfo.TitlleBg.W;
				VWidth = VSDefs.ItemInfo.TitlleBg.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;

				// The strip's Left is 0, so it starts 5 units inside the bar's right edge and runs
				// 400 to the right; a bar 60 wide puts it at x 25.
				TittleBgSub sub = new TittleBgSub(this, (int)(UWidth / 2) - 5, 0, 400);

				SubWindow.Add(sub);
			}
		}
		private class TittleBgSub : WindowBase {
			public TittleBgSub(WindowBase mount_src, int x, int y, int w) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TitlleBg2.U;
				SpriteV = VSDefs.ItemInfo.TitlleBg2.V;
				UWidth = VSDefs.ItemInfo.TitlleBg2.W;
				VWidth = VSDefs.ItemInfo.TitlleBg2.H;
				Left = 0;
				Right = w;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class AdditionalBg : WindowBase {
			public AdditionalBg(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.AdditionalBg.U;
				SpriteV = VSDefs.ItemInfo.AdditionalBg.V;
				UWidth = VSDefs.ItemInfo.AdditionalBg.W;
				VWidth = VSDefs.ItemInfo.AdditionalBg.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;

				// Same bar-and-strip layout as TittleBg, using the mod-row regions.
				AdditionalBgSub sub = new AdditionalBgSub(this, (int)(UWidth / 2) - 5, 0, 400);

				SubWindow.Add(sub);
			}
		}
		private class AdditionalBgSub : WindowBase {
			public AdditionalBgSub(WindowBase mount_src, int x, int y, int w) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.AdditionalBg2.U;
				SpriteV = VSDefs.ItemInfo.AdditionalBg2.V;
				UWidth = VSDefs.ItemInfo.AdditionalBg2.W;
				VWidth = VSDefs.ItemInfo.AdditionalBg2.H;
				Left = 0;
				Right = w;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		/// <summary>
		/// The label sprites below share BulletBg's centred layout and differ only in region.
		/// </summary>
		private class TexDescription : WindowBase {
			public TexDescription(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TextDescription.U;
				SpriteV = VSDefs.ItemInfo.TextDescription.V;
				UWidth = VSDefs.ItemInfo.TextDescription.W;
				VWidth = VSDefs.ItemInfo.TextDescription.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class TexRarity : WindowBase {
			public TexRarity(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TextRarity.U;
				SpriteV = VSDefs.ItemInfo.TextRarity.V;
				UWidth = VSDefs.ItemInfo.TextRarity.W;
				VWidth = VSDefs.ItemInfo.TextRarity.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class TexTitle : WindowBase {
			public TexTitle(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TextName.U;
				SpriteV = VSDefs.ItemInfo.TextName.V;
				UWidth = VSDefs.ItemInfo.TextName.W;
				VWidth = VSDefs.ItemInfo.TextName.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class TexAdditional : WindowBase {
			public TexAdditional(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TextAdditional.U;
				SpriteV = VSDefs.ItemInfo.TextAdditional.V;
				UWidth = VSDefs.ItemInfo.TextAdditional.W;
				VWidth = VSDefs.ItemInfo.TextAdditional.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class TexBullet : WindowBase {
			public TexBullet(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TextBullet.U;
				SpriteV = VSDefs.ItemInfo.TextBullet.V;
				UWidth = VSDefs.ItemInfo.TextBullet.W;
				VWidth = VSDefs.ItemInfo.TextBullet.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
		private class TexAmmo : WindowBase {
			public TexAmmo(WindowBase mount_src, int x, int y) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = VSDefs.ItemInfo.TextAmmo.U;
				SpriteV = VSDefs.ItemInfo.TextAmmo.V;
				UWidth = VSDefs.ItemInfo.TextAmmo.W;
				VWidth = VSDefs.ItemInfo.TextAmmo.H;
				Left = -UWidth / 2;
				Right = UWidth / 2;
				Top = VWidth / 2;
				Bottom = -VWidth / 2;
				Mount = mount_src;
				PosX = x;
				PosY = y;    
			}
		}
	}
}
