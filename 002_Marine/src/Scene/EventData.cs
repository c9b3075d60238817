/*
 * Plays a scripted event as a list of steps looked up in CoreData.EventDefs by the main data's
 * EventPath. EventData holds the views, the two portrait spriters and a step cursor, which
 * EventScene advances from its update. StepEntered splits each step into a setup on its first
 * update and a repeating phase; every advance resets it. Once the cursor passes the last step,
 * both views are closed and the scene reports itself finished.
 */
using System;
using System.Collections.Generic;
using Rat.Wnd;

namespace Marine.Scene
{
  public class EventData : Rat.Scn.SceneDataBase
  {
    /// <summary>
    /// initializeImpl climbs from this to the game and application data, so it must be set.
    /// </summary>
    public MainData parentDataRef;

    public Marine.View.TalkView TalkView;
    public Marine.View.MessageView MessageView;

    public int EventStep;
    /// <summary>
    /// False until the current step's setup has run.
    /// </summary>
    public bool StepEntered;
    public float ShakeTime;
    public float CameraX;
    public float CameraY;

    /// <summary>
    /// Talk steps of tier 0 load their portrait texture into A and tier 1 steps into B.
    /// </summary>
    public Rat.Gra.SpriteFact PortraitSpriterA = new Rat.Gra.SpriteFact
      ( 256.0f, 256.0f, "Sprite/master.png",
        "PortraitSpriteA", true, 4 );
    public Rat.Gra.SpriteFact PortraitSpriterB = new Rat.Gra.SpriteFact
      ( 256.0f, 256.0f, "Sprite/master.png",
        "PortraitSpriteB", true, 4 );

    public EventData( MainData parentData )
    {
      this.parentDataRef = parentData;
    }

  }

  public class EventScene : MarineMain
  {
    protected EventData eventData;

    public EventScene()
    {
    }

    protected override void initializeImpl( object parentData )
    {
      this.eventData = new EventData( (MainData)parentData );

      this.mainData = this.eventData.parentDataRef;
      this.gameData = this.mainData.parentDataRef;
      this.appData  = this.gameData.parentDataRef;

      this.spriterList.Add( this.gameData.ViewSpriter );
      this.spriterList.Add( this.eventData.PortraitSpriterA );
      this.spriterList.Add( this.eventData.PortraitSpriterB );

      this.eventData.TalkView    = new Marine.View.TalkView();
      this.eventData.MessageView = new Marine.View.MessageView();

      this.viewList.Add( this.eventData.TalkView );
      this.viewList.Add( this.eventData.MessageView );
      this.viewList.Add( this.mainData.NoticeView );

      this.eventData.EventStep = 0;
      this.eventData.StepEntered = false;
      System.GC.Collect();
    }

    protected override bool updateImplMarine( float subTime )
    {
      // The music volume is set to 0.4 again on every update of the event.
      Rat.Snd.MusicPlayer.SetBGMVolume( 0.4f );

      List<EventStep> _stepList = CoreData.EventDefs.Defs[this.mainData.EventPath];
      // Past the last step, BeginClosing is called on every update until both views report closed.
      // Only then is checkArtifactCount run and true returned; every other path returns false.
      if( this.eventData.EventStep >= _stepList.Count )
      {
        this.eventData.TalkView.BeginClosing();
        this.eventData.MessageView.BeginClosing();

        if( this.eventData.TalkView.IsClosed() && this.eventData.MessageView.IsClosed() )
        {
          this.checkArtifactCount();
          return true;
        }
      }
      else
      {
        EventStep _currentStep = _stepList[this.eventData.EventStep];
        switch( _currentStep.SType )
        {
          case StepType.Talk:
            if( !this.eventData.StepEntered )
            {
              // Tiers other than 0 and 1 change no portrait.
              this.eventData.TalkView.SetNewLines( _currentStep.Lines, _currentStep.Tier );

              if( _currentStep.Tier == 0 )
                this.eventData.PortraitSpriterA.SetTexPath( _currentStep.PortraitTexPath );
              if( _currentStep.Tier == 1 )
                this.eventData.PortraitSpriterB.SetTexPath( _currentStep.PortraitTexPath );

              this.eventData.StepEntered = true;
            }
            // Enter while lines are still appearing shows them all at once, and Enter after that
            // advances the step. Skipping a step therefore takes two presses.
            if( this.eventData.TalkView.DoesShowingLinesEnd() )
            {
              if( MarineInput.CheckTrigEnter() )
              {
                this.eventData.EventStep++;
                this.eventData.StepEntered = false;
              }
            }
            else
            {
              if( MarineInput.CheckTrigEnter() )
                this.eventData.TalkView.ShowLinesToEnd();
            }
            break;

          case StepType.Message:
            if( !this.eventData.StepEntered )
            {
              // A Message step begins closing the talk view, and leaving the step begins closing
              // the message view.
              this.eventData.TalkView.BeginClosing();
              this.eventData.MessageView.SetNewLines( _currentStep.Lines );
              this.eventData.StepEntered = true;
            }
            if( this.eventData.MessageView.DoesShowingLinesEnd() )
            {
              if( MarineInput.CheckTrigEnter() )
              {
                this.eventData.MessageView.BeginClosing();
                this.eventData.EventStep++;
                this.eventData.StepEntered = false;
              }
            }
            else
            {
              if( MarineInput.CheckTrigEnter() )
                this.eventData.MessageView.ShowLinesToEnd();
            }
            break;

          case StepType.Shake:
            if( !this.eventData.StepEntered )
            {
              this.eventData.ShakeTime = 0.0f;
              this.eventData.CameraX = this.mainData.MainCamera.GetPos().X;
              this.eventData.CameraY = this.mainData.MainCamera.GetPos().Y;
              this.eventData.StepEntered = true;
            }
            this.eventData.ShakeTime += subTime;
            // The offsets use sine and cosine at different rates with amplitude 5; e.g. at
            // ShakeTime 0 the call gets (0, 5).
            float _cameraX = 5.0f * (float)Math.Sin( this.eventData.ShakeTime * 111.0 );
            float _cameraY = 5.0f * (float)Math.Cos( this.eventData.ShakeTime * 77.0 );
            this.mainData.MainCamera.MovePos
              ( _cameraX, _cameraY, 0.0f );

            // The shake ends on the first update after ShakeTime passes 1.0. The camera goes back
            // to the X and Y saved at setup and keeps its current Z.
            if( this.eventData.ShakeTime > 1.0f )
            {
              this.mainData.MainCamera.SetPos( this.eventData.CameraX, this.eventData.CameraY, this.mainData.MainCamera.GetPos().Z );
              this.eventData.EventStep++;
              this.eventData.StepEntered = false;
            }
            break;

          case StepType.SE:
            // Plays once and advances in the same update, with no setup phase.
            Rat.Snd.SoundEffecter.PlaySound( _currentStep.SEID, _currentStep.Volume );
            this.eventData.EventStep++;
            this.eventData.StepEntered = false;
            break;

          case StepType.BGM:
            // BGM and LastBGM steps take no action here and only advance the cursor.
            this.eventData.EventStep++;
            this.eventData.StepEntered = false;
            break;

          case StepType.LastBGM:
            this.eventData.EventStep++;
            this.eventData.StepEntered = false;
            break;
        }
      }

      return false;
    }

    protected override void updateSpriteCountMax()
    {
      this.updateRectCountMaxGame();
      this.updateRectCountMaxMain();
      this.updateRectCountMaxEvent();
    }

    protected void updateRectCountMaxEvent()
    {
      // Both maxima only grow, each keeping the larger of its stored value and the spriter's
      // GetNaxRectCount.
      this.gameData.MaxRectPortA = Math.Max( this.gameData.MaxRectPortA, this.eventData.PortraitSpriterA.GetNaxRectCount() );
      this.gameData.MaxRectPortB = Math.Max( this.gameData.MaxRectPortB, this.eventData.PortraitSpriterB.GetNaxRectCount() );
    }

  }

}
