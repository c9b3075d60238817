/*
 * Runs the epilogue scene. EpilogueData holds its view and sprite set, and EpilogueScene wires
 * them up from the parent MainData. It then waits for the epilogue view to finish, saves, and
 * sends the game back to the title. initializeImpl must run first, since the update methods read
 * epilogueData.
 */
namespace Marine.Scene
{
	using System;
	using Rat;
	using Rat.Gra;
	using Rat.Inp;
	using Rat.Scn;
	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Graphics;
	using Rat.Wnd;
	using Marine.View;

	public class EpilogueData : SceneDataBase
	{
		public MainData parentDataRef;
		public EpilogueView EpilogueView;

		public SpriteFact EpilogueSpriter = new SpriteFact(1024.0f, 1024.0f, "Sprite/epilogue.png", "EpilogueSprite", true, 10);

		// これがtrueになれば終了処理を始める
		public bool Closing;


		public EpilogueData(MainData parentData)
		{
			this.parentDataRef = parentData;
		}

	}

	public class EpilogueScene : MarineMain
	{
		protected EpilogueData epilogueData;


		public EpilogueScene()
		{
		}

		protected override void initializeImpl(object parentData)
		{
			this.epilogueData = new EpilogueData((MainData)parentData);

			// Walks up the parent chain so the inherited main, game and app data fields are filled
			// in.
			this.mainData = this.epilogueData.parentDataRef;
			this.gameData = this.mainData.parentDataRef;
			this.appData = this.gameData.parentDataRef;

			this.spriterList.Add(this.gameData.ViewSpriter);
			this.spriterList.Add(this.epilogueData.EpilogueSpriter);

			this.epilogueData.EpilogueView = new EpilogueView(this.mainData.Denouement);
			this.viewList.Add(this.epilogueData.EpilogueView);

			// ノーティスは付けちゃう
			this.viewList.Add(this.mainData.NoticeView);

			GC.Collect();
		}

		protected override bool updateImplMarine(float subTime)
		{
			if (this.epilogueData.EpilogueView.IsFinished())
			{
				this.epilogueData.Closing = true;
			}

			// Music is held silent on every frame of the epilogue.
			Rat.Snd.MusicPlayer.SetBGMVolume(0);



			if (this.epilogueData.Closing)
			{
				// しばらくして帰る
				if (!CoreData.Saving)
				{
					// With no save running, the found area is updated and a save is begun; while
					// CoreData.Saving is set, the else branch polls updateSaveRecord each frame
					// instead.
					this.updateFoundArea();
					this.beginSaveRecord();
				}
				else
				{
					bool end = this.updateSaveRecord();
					if (end)
					{
						// Only a completed save reaches this point; until then the scene keeps
						// returning false.
						this.mainData.NoticeView.AddMessage(Language.Words["セーブした"]);
						this.gameData.NextSubscnene = GameData.SubsceneType.Title;
						this.gameData.GoBackToRoot = true;
						this.gameData.SkipRender = 2;
						return true;
					}
				}
			}

			return false;
		}


		protected override void updateSpriteCountMax()
		{
			this.updateRectCountMaxGame();
			this.updateRectCountMaxMain();
			this.updateRectCountMaxElilogue();
		}
		protected void updateRectCountMaxElilogue()
		{
			// Keeps the largest rect count seen so far, so the recorded maximum only grows.
			this.gameData.MaxRectEpilogue = Math.Max(this.gameData.MaxRectEpilogue, this.epilogueData.EpilogueSpriter.GetNaxRectCount());
		}



	}


}
