/*
 * Builds the achievement profile screens from CoreData.Achievements. ProfileItemViewContainor
 * keeps a window of seven ProfileItemView rows in a linked list. It scrolls by adding a row at one
 * end and dropping one from the other, and DrawList moves each row between two slots of a
 * seven-entry position and scale table. The row bound for slot 3, the centre, becomes active,
 * which shows its description and starts its rank animation. ProfileMapView lays out one icon per
 * achievement in rows of six, coloured by acquired state, adds a completion percentage and the
 * death count, and moves a pulsing marker to the icon whose position is set by SetMarkerID. Every
 * row and icon reads the achievement data when it is built.
 */
namespace Marine.View {
	using Rat.Wnd;
	using Sce.PlayStation.Core;
	using Marine;

	/// <summary>
	/// プロファイルメニューの一項目コンテナ。
	/// </summary>
	public class ProfileItemViewContainor : DelayLinnerView {

		#region 内部クラス
		/// <summary>
		/// One layout slot: screen x, screen y and scale.
		/// </summary>
		private class stPosScale {
			public float x, y, s;
			public stPosScale(float xx, float yy, float ss) {
				x = xx;
				y = yy;
				s = ss;
			}
		};
		#endregion

		/// <summary>
		/// Seven slots indexed 0 to 6; slot 3 is the full-size centre, and both end slots have
		/// scale 0, so rows shrink to nothing as they reach an edge.
		/// </summary>
		private System.Collections.Generic.List<stPosScale> DrawTable;
		private System.Collections.Generic.LinkedList<ProfileItemView> Items;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ProfileItemViewContainor () {
			DrawTable = new System.Collections.Generic.List<stPosScale>();
			Items = new System.Collections.Generic.LinkedList<ProfileItemView>();
			// Starts with ids 0 to 6; ProfileItemView looks each id up in the achievement
			// dictionary, so every id must exist there.
			for (int i = 0; i < 7; ++i) {
				ProfileItemView iView = new ProfileItemView(i);
				iView.Mount = this;
				SubWindow.Add(iView);
				Items.AddLast(iView);
			}

			DrawTable.Add(new stPosScale(500f, 450f, 0.0f));
			DrawTable.Add(new stPosScale(415f, 390f, 0.6f));
			DrawTable.Add(new stPosScale(390f, 320f, 0.8f));
			DrawTable.Add(new stPosScale(400f, 220f, 1.0f));
			DrawTable.Add(new stPosScale(460 , 80f, 0.8f));
			DrawTable.Add(new stPosScale(535, 22f, 0.6f));
			DrawTable.Add(new stPosScale(600, 10f, 0.0f));
		}

		/// <summary>
		/// 一項目を追加。
		/// </summary>
		public void addNewItem(int id, bool add_last) {
			// Keeps the row count at seven: adding at the end drops the first row, and adding at
			// the front drops the last. GetNextID and GetPrevID give the ids that continue each
			// end.
			if (add_last) {
				ProfileItemView iView = new ProfileItemView(id);
				iView.Mount = this;
				SubWindow.Add(iView);
				Items.AddLast(iView);
				SubWindow.Remove(Items.First.Value);
				Items.RemoveFirst();
			}
			else {
				ProfileItemView iView = new ProfileItemView(id);
				iView.Mount = this;
				SubWindow.Add(iView);
				Items.AddFirst(iView);
				SubWindow.Remove(Items.Last.Value);
				Items.RemoveLast();
			}
		}

		/// <summary>
		/// Drawの位置、スケール変更。
		/// </summary>
		public void DrawList(int start_ite, int next_arrw, float current_time, float span_time) {
			// start_ite is the source slot of the first row, and each later row takes the next
			// slot; next_arrw is the offset from source to target slot. A row whose source or
			// target lies outside 0 to 6 gets ScaleX 0 and is skipped; for example, with start_ite
			// 0 and next_arrw -1, the first row targets slot -1, while the second row moves from
			// slot 1 to slot 0.
			foreach (ProfileItemView vItem in Items) {
				if (start_ite < 0 || start_ite >= DrawTable.Count) {
					++start_ite;
					vItem.ScaleX = 0f;
					continue;
				}
				else if (start_ite + next_arrw < 0 || start_ite + next_arrw >= DrawTable.Count) {
					++start_ite;
					vItem.ScaleX = 0f;
					continue;
				}
				// A row becomes active as soon as its target is the centre slot, so its
				// description shows while it is still moving there.
				if (start_ite + next_arrw == 3) {
					vItem.SetActive(true);
				}
				else {
					vItem.SetActive(false);
				}
				// Position and scale come from VSDefs.Anim.sub, given the source slot value, the
				// target slot value, current_time and span_time; the positions are truncated to
				// int.
				vItem.PosX = (int)VSDefs.Anim.sub(
					DrawTable[start_ite].x, DrawTable[start_ite + next_arrw].x,
					current_time, span_time);
				vItem.PosY = (int)VSDefs.Anim.sub(
					DrawTable[start_ite].y, DrawTable[start_ite + next_arrw].y,
					current_time, span_time);
				vItem.ScaleX = vItem.ScaleY = VSDefs.Anim.sub(
					DrawTable[start_ite].s, DrawTable[start_ite + next_arrw].s,
					current_time, span_time);
				++start_ite;
			}
		}

		/// <summary>
		/// 一つ前のIDを取得。
		/// </summary>
		public int GetPrevID(){
			// One below the first row's id; when that key is missing (first id 0 gives -1), the
			// method wraps to the largest key found by scanning, which is 34 for the table of ids
			// 0 to 34.
			int ret = Items.First.Value.ID - 1;
			if (!CoreData.Achievements.List.ContainsKey(ret)) {
				int max = 0;
				foreach ( int id in CoreData.Achievements.List.Keys) {
					if (id > max) {
						max = id;
					}
				}
				ret = max;
			}
			return ret;
		}

		/// <summary>
		/// 一つ後のIDを取得。
		/// </summary>
		public int GetNextID(){
			// Wraps to 0 when the last row's id is the largest one; for example 34 + 1 = 35 is not
			// a key.
			int ret = Items.Last.Value.ID + 1;
			if (!CoreData.Achievements.List.ContainsKey(ret)) {
				ret = 0;
			}
			return ret;
		}

		/// <summary>
		/// 中心IDを取得。
		/// </summary>
		public int GetCurrentID() {
			// The fourth row in list order is the one bound for the centre slot; -1 is returned
			// only if there are fewer than four rows.
			int i = 0;
			foreach (ProfileItemView vItem in Items) {
				if (i == 3) {
					return vItem.ID;
				}
				++i;
			}
			return -1;
		}

		protected override void updateImpl (float subTime) {
			updateDelayLinner(subTime);
		}
	}

	/// <summary>
	/// プロファイルメニューの一項目（の総合的なもの）。
	/// </summary>
	public class ProfileItemView : WindowBase {
		#region Fields
		private float CurrentTime;
		private TextView Desc;
		private bool IsActive;
		private Achievement RefAchi;
		private Rank RankBase;
		private InventoryMatView DescBg;
		#endregion

		/// <summary>
		/// Taken from the referenced achievement, so it matches that entry's dictionary key.
		/// </summary>
		public int ID {
			get {
				return RefAchi.Id;
			}
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ProfileItemView(int id) {
			// <============================================== 内部データ。
			RefAchi = CoreData.Achievements.List[id];

			// <============================================== 説明エリア背景。
			HasSprite = false;
			// HasSprite is false, so the row draws only through its sub-windows; the description
			// background is added first.
			DescBg = new InventoryMatView(this, InventoryMatView.MatType.ACHIEVEMENT_INFO_BG);
			SubWindow.Add(DescBg);

			// <============================================== 外枠。
			InventoryMatView mat = new InventoryMatView(this, InventoryMatView.MatType.ACHIEVEMENT);
			mat.SetAlpha(1f);
			SubWindow.Add(mat);

			// <============================================== 番号表示。
			ItemNumberView iNum = new ItemNumberView(2, true, false);
			// Shown as a two-digit, one-based number, so id 0 appears as "01".
			iNum.SetNumber(string.Format("{0:00}", id + 1));
			iNum.SetColor3(6);
			iNum.Mount = this;
			iNum.PosX = -32f;
			iNum.PosY = 53f;
			iNum.ColumnSpan = -9f;
			iNum.ScaleX = iNum.ScaleY = 0.8f;
			SubWindow.Add(iNum);

			// <============================================== アイコン。
			ProfileIcon icon = new ProfileIcon(RefAchi.Type);
			icon.Mount = this;
			icon.PosX = 5f;
			icon.PosY = 45f;
			// Uses colour index 6 when the achievement is acquired, otherwise 8.
			icon.SetColor3(RefAchi.Acquired == 1 ? 6 : 8);
			SubWindow.Add(icon);

			// <============================================== 表題文。
			TextView title = new TextView();
			// A hidden achievement shows "???" until it is acquired; otherwise the title is looked
			// up in Language.Words by its key.
			if (RefAchi.Hiden && RefAchi.Acquired != 1) {
				title.Text = "???";
			}
			else {
				title.Text = Language.Words[RefAchi.TitleKey];
			}
			title.Mount = this;
			title.PosX = 40f;
			title.PosY = 40f;
			title.ScaleX = title.ScaleY = 1.5f;
			float[] title_col = VSDefs.SIView.GetCol4(RefAchi.Acquired == 1 ? 6 : 2);
			// GetCol4 returns an array whose elements 1 to 3 are used here as red, green and blue.
			title.ColorR = title_col[1];
			title.ColorG = title_col[2];
			title.ColorB = title_col[3];
			SubWindow.Add(title);

			// <============================================== 説明文。
			Desc = new TextView();
			if (RefAchi.Hiden && RefAchi.Acquired != 1) {
				Desc.Text = "???";
			}
			else {
				Desc.Text = Language.Words[RefAchi.DescriptionKey];
			}
			Desc.Mount = this;
			Desc.PosX = 64f;
			Desc.PosY = -2f;
			SubWindow.Add(Desc);
			// Stays hidden until updateImpl sees the row active.
			Desc.Hide();

			// <============================================== ランク。
			RankBase = new Rank(this, 0f, 0f, VSDefs.Text.GetGradeWord(RefAchi.Grade));
			SubWindow.Add(RankBase);
		}

		/// <summary>
		/// 説明文の表示操作。
		/// </summary>
		public void SetActive(bool src) {
			IsActive = src;
		}

		/// <summary>
		/// CurrentTime accumulates only while the row is active and is reset to 0 otherwise, so the
		/// rank animation restarts each time the row reaches the centre.
		/// </summary>
		protected override void updateImpl (float subTime) {
			if (IsActive) {
				CurrentTime += subTime;
				Desc.Show();
			}
			else {
				CurrentTime = 0f;
				Desc.Hide();
			}
			RankBase.PosX = VSDefs.Anim.sub(100f, 120f, CurrentTime, 0.55f);
			RankBase.PosY = VSDefs.Anim.sub(20f, -40f, CurrentTime, 0.55f);
			// The underline shows only once CurrentTime is above 0, that is, after an active
			// update with a positive subTime.
			RankBase.ActionBar(CurrentTime);
			// The background's height follows the rank's vertical position: PosY 20 gives a scale
			// of 0, and PosY -40 gives 1. The description uses the same vertical scale, so it
			// grows together with its background.
			DescBg.ScaleY = (20f - RankBase.PosY) / 60f;
			Desc.ScaleY = DescBg.ScaleY;
			Desc.ScaleX = 1f;
		}
	}

	/// <summary>
	/// 実績一覧用アイコン。
	/// </summary>
	public class ProfileIcon : WindowBase {
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ProfileIcon(Achievement.AType type) {
			// Maps each type to a column of the icon strip; for example Camp gets 6, so SpriteU is
			// 300. None of the nine types maps to column 1.
			int icon_id = 0;
			switch (type) {
				case Achievement.AType.Artifact:
					icon_id = 9;
					break;
				case Achievement.AType.Area:
					icon_id = 8;
					break;
				case Achievement.AType.Deapth:
					icon_id = 2;
					break;
				case Achievement.AType.Camp:
					icon_id = 6;
					break;
				case Achievement.AType.Enemy:
					icon_id = 5;
					break;
				case Achievement.AType.Named:
					icon_id = 4;
					break;
				case Achievement.AType.Scale:
					icon_id = 7;
					break;
				case Achievement.AType.Weapon:
					icon_id = 3;
					break;
				case Achievement.AType.MusicDisc:
					icon_id = 0;
					break;
			}
			MeshName = "ViewSprite";
			HasSprite = true;
			SpriteU = 50 * icon_id;
			SpriteV = (int)VSDefs.Archibment.Icon.V;
			UWidth = (int)VSDefs.Archibment.Icon.W;
			VWidth = (int)VSDefs.Archibment.Icon.H;
			// The bounds are centred on the origin, so PosX and PosY place the icon's centre.
			Left = -UWidth / 2f;
			Right = UWidth / 2f;
			Bottom = -VWidth / 2f;
			Top = VWidth / 2f;
		}

		/// <summary>
		/// Forces alpha to 1 and takes red, green and blue from elements 1 to 3 of the palette
		/// entry.
		/// </summary>
		public void SetColor3(int col_idx) {
			float[] col = VSDefs.SIView.GetCol4(col_idx);
			ColorA = 1.0f;
			ColorR = col[1];
			ColorG = col[2];
			ColorB = col[3];
		}
	}

	/// <summary>
	/// ランク。
	/// </summary>
	public class Rank : WindowBase {
		private ButtomBar BBar;
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public Rank(WindowBase mount_src, float x, float y, string rank) {
			MeshName = "ViewSprite";
			HasSprite = false;
			PosX = x;
			PosY = y;
			Mount = mount_src;

			// The underline sits 135 units to the right and spans a width of 526.
			BBar = new ButtomBar(this, 135f, 0f, 526f);
			SubWindow.Add(BBar);

			RankLabel rl = new RankLabel(this, 0f, 0f);
			SubWindow.Add(rl);
			TextView rank_view = new TextView();
			rank_view.Text = rank;
			rank_view.Mount = this;
			rank_view.PosX = 24f;
			rank_view.PosY = -9f;
			rank_view.ScaleX = 1.75f;
			rank_view.ScaleY = 1.25f;
			SubWindow.Add(rank_view);
		}

		/// <summary>
		/// Any current_time of zero or below hides the underline.
		/// </summary>
		public void ActionBar(float current_time) {
			if (current_time > 0) {
				BBar.Show();
			}
			else {
				BBar.Hide();
			}
		}
	}

	/// <summary>
	/// ランクラベル。
	/// </summary>
	public class RankLabel : WindowBase {
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public RankLabel (WindowBase mount_src, float x, float y) {
			MeshName = "ViewSprite";
			HasSprite = true;
			SpriteU = (int)VSDefs.Archibment.Rank.U;
			SpriteV = (int)VSDefs.Archibment.Rank.V;
			UWidth = (int)VSDefs.Archibment.Rank.W;
			VWidth = (int)VSDefs.Archibment.Rank.H;
			// The label sprite is turned by a quarter turn of -pi / 2.
			Rotation = -(float)System.Math.PI / 2;
			Left = -UWidth / 2f;
			Right = UWidth / 2f;
			Bottom = -VWidth / 2f;
			Top = VWidth / 2f;
			Mount = mount_src;
			PosX = x;
			PosY = y;
		}
	}

	/// <summary>
	/// 下線。
	/// </summary>
	public class ButtomBar : WindowBase {
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ButtomBar (WindowBase mount_src, float x, float y, float w) {
			MeshName = "ViewSprite";
			HasSprite = true;
			SpriteU = (int)VSDefs.Archibment.ButtonLine.U;
			SpriteV = (int)VSDefs.Archibment.ButtonLine.V;
			UWidth = (int)VSDefs.Archibment.ButtonLine.W;
			VWidth = (int)VSDefs.Archibment.ButtonLine.H;
			// The middle span covers 80 percent of w; for a w of 526 this gives ±210.4.
			Left = -w * 0.8f / 2;
			Right = w * 0.8f / 2;
			Bottom = -VWidth / 2f;
			Top = VWidth / 2f;
			Mount = mount_src;
			PosX = x;
			PosY = y;

			ButtomBarSide tmpBBar;
			tmpBBar = new ButtomBarSide(this);
			SubWindow.Add(tmpBBar);
			// Each end piece is placed so that its outer edge sits at ±w/2, which is ±263 for a w
			// of 526, just outside the middle span.
			tmpBBar.PosX = - w / 2f + VSDefs.Archibment.ButtonLine.W / 2f;
			tmpBBar = new ButtomBarSide(this);
			SubWindow.Add(tmpBBar);
			tmpBBar.PosX = w / 2f - VSDefs.Archibment.ButtonLine.W / 2f;
		}
	}

	/// <summary>
	/// An end piece of the underline at its natural sprite width; its parent sets its horizontal
	/// position.
	/// </summary>
	public class ButtomBarSide : WindowBase {
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ButtomBarSide (WindowBase mount_src) {
			MeshName = "ViewSprite";
			HasSprite = true;
			SpriteU = (int)VSDefs.Archibment.ButtonLine.U;
			SpriteV = (int)VSDefs.Archibment.ButtonLine.V;
			UWidth = (int)VSDefs.Archibment.ButtonLine.W;
			VWidth = (int)VSDefs.Archibment.ButtonLine.H;
			Left = -UWidth / 2f;
			Right = UWidth / 2f;
			Bottom = -VWidth / 2f;
			Top = VWidth / 2f;
			Mount = mount_src;
		}
	}

	/// <summary>
	/// プロファイルのマップ表示の地図部。
	/// </summary>
	public class ProfileMapView : DelayLinnerView {
		#region Fields
		/// <summary>
		/// Static so that the nested MapMarker can read it in its constructor without an instance.
		/// </summary>
		public static readonly float M_SIZE = 0.45f;
		private int TargetAchivementID;
		private MapMarker Marker;
		public readonly float M_SPAN = 12.0f;
		public readonly float M_WIDE = 6.0f;
		public readonly float M_MAPX = 76.0f;		// 左下端の位置X
		public readonly float M_MAPY = 390.0f;		// 左下端の位置Y
		#endregion
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ProfileMapView() {
			HasSprite = false;

			// マップポインター生成。
			Marker = new MapMarker();
			Marker.Mount = this;
			SubWindow.Add(Marker);

			// 実績地図。
			int cnt = 0;
			int acqN = 0;
			float leftY = M_MAPY;
			// Icons follow the dictionary's enumeration order, and updateImpl walks the same
			// order, so a marker index i lands on the i-th icon.
			foreach ( Achievement achi in CoreData.Achievements.List.Values) {
				if (achi.Acquired == 1) {
					++acqN;
				}
				ProfileIcon p_icon = new ProfileIcon(achi.Type);
				p_icon.Mount = this;
				p_icon.ScaleX = p_icon.ScaleY = M_SIZE;
				// x = 76 + (0.45 × icon width + 12) × column; the column wraps after six icons,
				// and each new row moves down by 0.45 × icon height + 12, so 35 icons fill six
				// rows, the last holding five.
				p_icon.PosX = (int)M_MAPX + (M_SIZE * (float)p_icon.UWidth + M_SPAN) * (float)cnt;
				p_icon.PosY = leftY;
				// Uses colour index 6 when the achievement is acquired, otherwise 1.
				float[] p_icon_col = VSDefs.SIView.GetCol4(achi.Acquired == 1 ? 6 : 1);
				p_icon.ColorR = p_icon_col[1];
				p_icon.ColorG = p_icon_col[2];
				p_icon.ColorB = p_icon_col[3];
				SubWindow.Add(p_icon);
				++cnt;
				if (cnt >= M_WIDE) {
					cnt = 0;
					leftY -= M_SIZE * (float)p_icon.VWidth + M_SPAN;
				}
			}

			// クリア率表示。
			CompBar comp = new CompBar(acqN * 100 / CoreData.Achievements.List.Count);
			comp.PosX = 160f;
			comp.PosY = 177f;
			comp.Mount = this;
			SubWindow.Add(comp);

			// 死亡マーク・数表示。
			InventoryMatView death_mat = new InventoryMatView(this, InventoryMatView.MatType.DEATHCOUNT);
			death_mat.PosX = 100f;
			death_mat.PosY = 70f;
			death_mat.SetAlpha(1f);
			SubWindow.Add(death_mat);
			DeathIcon dicon = new DeathIcon();
			dicon.PosX = 68;
			dicon.PosY = 68;
			dicon.Mount = this;
			SubWindow.Add(dicon);
			ItemNumberView iNum = new ItemNumberView(4, false, false);
			// Pads the death count to a width of four characters.
			iNum.SetNumber(string.Format("{0,4}", CoreData.DeathCount));
			iNum.PosX = 147f;
			iNum.PosY = 71f;
			iNum.ColumnSpan = -7f;
			iNum.ScaleX = iNum.ScaleY = 0.9f;
			iNum.Mount = this;
			SubWindow.Add(iNum);
		}

		/// <summary>
		/// Recomputes the marker position every frame with the same grid stepping as the
		/// constructor, using the Icon sizes that ProfileIcon copies into UWidth and VWidth. If the
		/// target index is not reached, the loop moves nothing and the marker stays where it was.
		/// </summary>
		protected override void updateImpl (float subTime) {
			updateDelayLinner(subTime);
			int cnt = 0;
			int i = 0;
			float leftY = M_MAPY;
			foreach (Achievement achi in CoreData.Achievements.List.Values) {
				if (i == TargetAchivementID) {
					Marker.PosX = (int)M_MAPX + (M_SIZE * (float)VSDefs.Archibment.Icon.W + M_SPAN) * (float)cnt;
					Marker.PosY = leftY;
					break;
				}
				++cnt;
				if (cnt >= M_WIDE) {
					cnt = 0;
					leftY -= M_SIZE * (float)VSDefs.Archibment.Icon.H + M_SPAN;
				}
				++i;
			}
		}

		/// <summary>
		/// Stores a position in the enumeration order, not a key; the change takes effect on the
		/// next update.
		/// </summary>
		public void SetMarkerID(int src) {
			TargetAchivementID = src;
		}

		/// <summary>
		/// 達成度バー。
		/// </summary>
		public class CompBar : WindowBase {
			/// <summary>
			/// コンストラクタ。
			/// </summary>
			public CompBar(int val) {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = (int)VSDefs.Archibment.CompBar.U;
				SpriteV = (int)VSDefs.Archibment.CompBar.V;
				UWidth = (int)VSDefs.Archibment.CompBar.W;
				VWidth = (int)VSDefs.Archibment.CompBar.H;
				Left = -UWidth / 2f;
				Right = UWidth / 2f;
				Bottom = -VWidth / 2f;
				Top = VWidth / 2f;
				ItemNumberView iNum = new ItemNumberView(4, false, false);
				// Right-aligns the value in three characters, so 28 shows as " 28%".
				iNum.SetNumber(string.Format("{0,3}%", val));
				iNum.Mount = this;
				iNum.ScaleX = iNum.ScaleY = 0.5f;
				iNum.ColumnSpan = -9f;
				iNum.PosX = 42f;
				iNum.PosY = -1f;
				SubWindow.Add(iNum);
			}
		}

		/// <summary>
		/// 死亡アイコン。
		/// </summary>
		public class DeathIcon : WindowBase {
			/// <summary>
			/// コンストラクタ。
			/// </summary>
			public DeathIcon() {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = (int)VSDefs.Archibment.DeathIcon.U;
				SpriteV = (int)VSDefs.Archibment.DeathIcon.V;
				UWidth = (int)VSDefs.Archibment.DeathIcon.W;
				VWidth = (int)VSDefs.Archibment.DeathIcon.H;
				Left = -UWidth / 2f;
				Right = UWidth / 2f;
				Bottom = -VWidth / 2f;
				Top = VWidth / 2f;
			}
		}

		/// <summary>
		/// 達成度のマーカー。
		/// </summary>
		public class MapMarker : WindowBase {
			#region Fields
			private float CurrentTime;
			#endregion

			/// <summary>
			/// コンストラクタ。
			/// </summary>
			public MapMarker() {
				MeshName = "ViewSprite";
				HasSprite = true;
				SpriteU = (int)VSDefs.Archibment.MapMarker.U;
				SpriteV = (int)VSDefs.Archibment.MapMarker.V;
				UWidth = (int)VSDefs.Archibment.MapMarker.W;
				VWidth = (int)VSDefs.Archibment.MapMarker.H;
				// The bounds are sized to one scaled map icon rather than to the marker's own
				// sprite, so the marker covers exactly one icon.
				float width = M_SIZE * (float)VSDefs.Archibment.Icon.W;
				float height = M_SIZE * (float)VSDefs.Archibment.Icon.H;
				Left = -width / 2;
				Right = width / 2;
				Bottom = -height / 2;
				Top = height / 2;
				ColorA = 0.5f;
			}

			protected override void updateImpl (float subTime) {
				CurrentTime += subTime;
				ScaleX = ScaleY = VSDefs.Anim.add(1.3f, 1.0f, CurrentTime, 0.5f);
				// Resetting after 0.5 s repeats the scale pulse about twice a second.
				if (CurrentTime > 0.5f) { CurrentTime = 0f; }
			}
		}
	}
}
