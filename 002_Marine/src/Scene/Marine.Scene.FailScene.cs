// Marine.Scene.FailScene
using Marine;
using Marine.View;

namespace Marine.Scene
{
    /// <summary>
    /// Runs the failure sequence for the craft behind CoreData.PCraftRef. While actors and lighting
    /// keep updating, the craft explodes every half second and falls. A game-over view appears
    /// after one second; then a save is made, and the game returns to the main subscene and reloads
    /// the record. The stages form an else-if chain evaluated once per update, so each stage begins
    /// only after the one before it has ended.
    /// </summary>
    public class FailScene : MarineMain
    {
        protected FailData failData;
        public FailScene() : base() { }

        protected override void initializeImpl(object parentData) {
            // The data chain runs from FailData to MainData to GameData to app data, each taken
            // from the previous one's parentDataRef, so the MainData passed in must be fully
            // linked.
            this.failData = new FailData((MainData)parentData);
            this.mainData = this.failData.parentDataRef;
            this.gameData = this.mainData.parentDataRef;
            this.appData = this.gameData.parentDataRef;
            this.spriterList.Add(this.gameData.ViewSpriter);
            this.viewList.Add((Rat.Wnd.WindowBase)this.mainData.NoticeView);
            this.failData.FailTimer = 1f;
        }

        protected override bool updateImplMarine(float subTime) {
            this.mainData.UpdateActorTime.SetBeginTime(this.gameData.Stopwatch.ElapsedMilliseconds);
            updateActor(false, true, true, subTime);
            this.mainData.UpdateActorTime.SetEndTime(this.gameData.Stopwatch.ElapsedMilliseconds);
            updateLight(subTime, false);
            this.failData.ExplodeTimer += subTime;
            // Subtracting 0.5 keeps the remainder, so an accumulated 0.52 leaves 0.02 toward the
            // next explosion.
            if (this.failData.ExplodeTimer > 0.5f) {
                CoreData.PCraftRef.Explode();
                this.failData.ExplodeTimer -= 0.5f;
            }
            CoreData.PCraftRef.FallToGround(subTime);
            this.failData.FailTimer -= subTime;
            if (this.failData.FailTimer < 0f) {
                this.failData.FailTimer = 0f;
            }
            // TransTimer is checked first, so once the 0.3 s countdown starts no earlier stage
            // runs again. When it reaches zero, the method sets the return flags and returns true.
            if (this.failData.TransTimer > 0f) {
                this.failData.TransTimer -= subTime;
                if (this.failData.TransTimer <= 0f) {
                    this.gameData.NextSubscnene = GameData.SubsceneType.Main;
                    this.gameData.GoBackToRoot = true;
                    this.gameData.LoadRecord = true;
                    this.gameData.SkipRender = 1;
                    return true;
                }
            }
            else if (this.failData.SaveFinished) {
                if (this.mainData.NoticeView.AreAllShown()) {
                    this.failData.TransTimer = 0.3f;
                }
            }
            else if (CoreData.Saving) {
                bool flag = updateSaveRecord();
                if (flag) {
                    this.mainData.NoticeView.AddMessage(Language.Words["セーブした"]);
                    this.failData.SaveFinished = true;
                }
            }
            else if (this.failData.GameOverView != null) {
                // Pressing Start moves on without waiting for every tile of the game-over view to
                // finish.
                if (Rat.Inp.GPad.Instance().CheckTrigStart() || this.failData.GameOverView.IsFinished()) {
                    beginSaveRecord();
                }
            }
            else if (this.failData.FailTimer <= 0f) {
                this.failData.GameOverView = new GameOverView();
                this.viewList.Add((Rat.Wnd.WindowBase)this.failData.GameOverView);
            }
            return false;
        }
    }

}
