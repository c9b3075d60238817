/*
 * Runs one scene's frame in two passes. updateImpl times the update, applies debug-console input,
 * creates the next sub-scene from gameData.NextSubscnene, updates every view, records frame timing
 * and peak rect counts, and decides whether drawing is enabled. addRenderRequestImpl then rebuilds
 * every spriter, the ASCII writer and the debug writer from the views' rects. It hands their mesh
 * sources to the Renderer singleton and queues one render group per mesh. Console state lives in
 * the static Config class: updateDebugBegin edits it and addDebugTextRectsCommon draws it. Both
 * walk menu rows in the same cursorPos order, so a new row must be added to both in the same
 * position.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.Core;

using Rat.Wnd;
using Rat.Scn;
using Rat.Inp;
using Rat.Snd;
using Rat.Gra;
using Rat.Dbg;
using Rat.Err;

using Marine.Scene;

namespace Marine.Scene
{
    public class MarineGame : SceneBase
    {
        /// <summary>
        /// The AppData passed to initializeImpl, read back through gameData.parentDataRef;
        /// updateImpl polls its ExitApp flag every frame to decide whether to close.
        /// </summary>
        protected AppData appData;
        /// <summary>
        /// Shared state built in initializeImpl and passed to every sub-scene created in
        /// updateImplMarine; it also owns the stopwatch, timers, writers and debug request flags
        /// used throughout this class.
        /// </summary>
        protected GameData gameData;
        /// <summary>
        /// Each SpriteFact here is cleared, refilled from every view and turned into a mesh on
        /// every rendered frame, and gets its own render group in addRenderCommon, in list order.
        /// </summary>
        protected List<SpriteFact> spriterList = new List<SpriteFact>();
        /// <summary>
        /// Windows that are updated each frame in list order and asked to contribute rects to every
        /// spriter and text to the ASCII writer.
        /// </summary>
        protected List<WindowBase> viewList = new List<WindowBase>();
        
        /// <summary>
        /// Nothing is set up here; all state that depends on the parent data is created in
        /// initializeImpl.
        /// </summary>
        public MarineGame()
        {
        }
        
        /// <summary>
        /// parentData must be an AppData, since the cast throws InvalidCastException otherwise;
        /// this must run before updateImpl, which dereferences gameData and appData immediately.
        /// </summary>
        protected override void initializeImpl(object parentData)
        {
            gameData = new GameData((AppData)parentData);
            appData = gameData.parentDataRef;
            
            // Every timing in this class reads ElapsedMilliseconds from this stopwatch, so
            // starting it here makes all begin/end stamps share one clock from scene start.
            gameData.Stopwatch.Start();
        }

        /// <summary>
        /// Sealed, so derived scenes change behaviour only through the virtual hooks
        /// updateImplMarine, updateSpriteCountMax and updateDrawProtcol. Returning true closes the
        /// scene. The steps run in a fixed order: debug input, exit check, sub-scene selection,
        /// views, frame timing, rect peaks, draw flags, then debug cleanup.
        /// </summary>
        protected override sealed bool updateImpl(out bool drawEnable, out bool waitForDraw, float subTime)
        {
            // closing is only ever switched to true, never back to false, and nothing returns
            // early, so every later step still runs on the frame the scene decides to close.
            bool closing = false;
            // UpdateTime brackets the whole update, including debug input handling, and feeds the
            // "Update" line of the FPS panel.
            gameData.UpdateTime.SetBeginTime(gameData.Stopwatch.ElapsedMilliseconds);
            // Marked Conditional("RATDEBUG"), so without that symbol this call is removed at
            // compile time and pad input never edits the Config debug values here.
            updateDebugBegin();
            // アプリ終了チェック
            if (true == appData.ExitApp)
            {
                // updateDebugBegin runs first and can set ExitApp from its four-button check, so
                // that forced exit is seen here in the same frame.
                closing = true;
            }

            // ゲーム・ループ
            if (true == updateImplMarine(subTime))
            {
                // The base updateImplMarine always returns false, so in this class only ExitApp
                // can close the scene unless an override returns true.
                closing = true;
            }
            
            // ビュー
            updateView(subTime);
                                    
            // FPS計算
            updateFPS();
            
            // バッファ使用量を更新
            updateSpriteCountMax();

            // ドロープロトコル切り替え
            updateDrawProtcol(out drawEnable, out waitForDraw);
            
            // Runs after the game loop so that the pad stays in debug console mode for this whole
            // update while the console is open; it is switched off here once the console closes.
            updateDebugEnd();
            // Stamped last so the measured update includes the debug end step as well as
            // everything before it.
            gameData.UpdateTime.SetEndTime(gameData.Stopwatch.ElapsedMilliseconds);

            // True when ExitApp was set or updateImplMarine asked to close.
            return closing;
        }
        
        /// <summary>
        /// Reads the pad to drive the debug console, compiled only in RATDEBUG builds. Row 0 of
        /// every page is the page selector, and each page's rows follow in the order that
        /// addDebugTextRectsCommon draws them. Left and right either toggle, cycle or execute the
        /// item under the cursor. Results go into Config, or into request flags on gameData that
        /// other code acts on.
        /// </summary>
        [System.Diagnostics.Conditional("RATDEBUG")]
        private void updateDebugBegin()
        {
            // 強制終了
            if (true == GPad.Instance().CheckScanL() && true == GPad.Instance().CheckScanR() && true == GPad.Instance().CheckScanSelect() && true == GPad.Instance().CheckScanStart())
            {
                // When the L, R, Select and Start checks all report true in one frame, the app is
                // flagged to exit; updateImpl reads ExitApp right after this method returns.
                appData.ExitApp = true;
            }

            // Holding debug Select and triggering debug Start flips Config.Debug, which gates both
            // the console and all debug text and render output.
            if (true == GPad.Instance().CheckScanSelectDebug() && true == GPad.Instance().CheckTrigStartDebug())
            {
                if (Config.Debug == false)
                {
                    Config.Debug = true;
                }
                else
                {
                    Config.Debug = false;
                }
            }

            // The console counts as open only while debug mode is on and debug Select is held;
            // releasing Select or leaving debug mode closes it on the same frame.
            if (true == Config.Debug && true == GPad.Instance().CheckScanSelectDebug())
            {
                // デバッグ・コンソールのオープン時に、テレポート座標を、プレイヤアクターの位置に合わせる
                if (false == Config.DebugConsoleOpened)
                {
                    // On the first frame of opening only, the editable teleport target is seeded
                    // from the stored origin, truncated by the int cast (for example 123.7 becomes
                    // 123). While the console stays open, later edits are kept.
                    Config.DebugTeleportX = (int) gameData.TeleportOriginX;
                    Config.DebugTeleportY = (int) gameData.TeleportOriginY;
                }
                
                // DebugConsoleOpened is recomputed every frame, which is what lets the check above
                // detect the first open frame.
                Config.DebugConsoleOpened = true;
            }
            else
            {
                Config.DebugConsoleOpened = false;
            }
            
            if (true == Config.DebugConsoleOpened)
            {
                // Switches the pad into console mode; only updateDebugEnd turns it back off, under
                // the opposite condition.
                GPad.Instance().SetDebugConsoleMode(true);
            }

            
            // All menu navigation and item edits below happen only while the console is open.
            if (Config.DebugConsoleOpened == true)
            {
                if (true == GPad.Instance().CheckTrigUpDebug())
                {
                    // Up moves the cursor toward row 0 and down moves it away; the per-page checks
                    // below wrap it.
                    Config.DebugConsoleCursor--;
                }
                if (true == GPad.Instance().CheckTrigDownDebug())
                {
                    Config.DebugConsoleCursor++;
                }

                // Each page wraps the cursor between 0 and its last row: 6 on page 0, 3 on page 1,
                // 6 on page 2, 0 on page 3 and 7 on page 4. These maxima must equal the number of
                // item rows each page declares below, plus the selector row. For example, pressing
                // up at row 0 on page 1 lands on row 3.
                if (Config.DebugPage == 0)
                {
                    if (Config.DebugConsoleCursor < 0)
                    {
                        Config.DebugConsoleCursor = 6;
                    }
                    if (Config.DebugConsoleCursor > 6)
                    {
                        Config.DebugConsoleCursor = 0;
                    }
                }
                if (Config.DebugPage == 1)
                {
                    if (Config.DebugConsoleCursor < 0)
                    {
                        Config.DebugConsoleCursor = 3;
                    }
                    if (Config.DebugConsoleCursor > 3)
                    {
                        Config.DebugConsoleCursor = 0;
                    }
                }
                if (Config.DebugPage == 2)
                {
                    if (Config.DebugConsoleCursor < 0)
                    {
                        Config.DebugConsoleCursor = 6;
                    }
                    if (Config.DebugConsoleCursor > 6)
                    {
                        Config.DebugConsoleCursor = 0;
                    }
                }
                // Page 3 is read-only, so the cursor is held at row 0 and left/right can only
                // change the page.
                if (Config.DebugPage == 3)
                {
                    if (Config.DebugConsoleCursor < 0)
                    {
                        Config.DebugConsoleCursor = 0;
                    }
                    if (Config.DebugConsoleCursor > 0)
                    {
                        Config.DebugConsoleCursor = 0;
                    }
                }
                if (Config.DebugPage == 4)
                {
                    if (Config.DebugConsoleCursor < 0)
                    {
                        Config.DebugConsoleCursor = 7;
                    }
                    if (Config.DebugConsoleCursor > 7)
                    {
                        Config.DebugConsoleCursor = 0;
                    }
                }

                // Counts rows as they are declared; an item reacts only when
                // Config.DebugConsoleCursor equals its row number, and cursorPos is incremented
                // after every item, handled or not.
                int cursorPos = 0;

                if (Config.DebugConsoleCursor == 0)
                {
                    // Only row 0 changes the page. Because the cursor was already wrapped above
                    // using the old page's range, the cursor stays at 0 after a page change.
                    if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugPage-- ;}
                    if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugPage++ ;}

                    // Pages wrap 0..4, so left on page 0 goes to page 4 and right on page 4 goes
                    // to page 0.
                    if (Config.DebugPage < 0)
                    {
                        Config.DebugPage = 4;
                    }
                    if (Config.DebugPage > 4)
                    {
                        Config.DebugPage = 0;
                    }

                }
                // After the selector row, the first item of whichever page is shown gets row 1.
                cursorPos++;

                // Page 0 holds display and player cheats: FPS panel, vertex buffer usage,
                // collision display, invincibility, free movement and ghost vision, on rows 1 to
                // 6.
                if (Config.DebugPage == 0)
                {
                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Either direction flips the flag, so a single press of left or right is
                        // enough.
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            if (false == Config.DebugShowFPS)
                            {
                                Config.DebugShowFPS = true;
                            }
                            else
                            {
                                Config.DebugShowFPS = false;
                            }
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Cycles -1..3, where -1 hides the vertex buffer panel and 0..3 select PU,
                        // PUC, indexed PUC and PUCW in addDebugTextRectsCommon. For example, right
                        // at 3 gives 4, which wraps to -1.
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugShowVBUsage--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugShowVBUsage++;}

                        if (Config.DebugShowVBUsage < -1)
                        {
                            Config.DebugShowVBUsage = 3;
                        }
                        if (Config.DebugShowVBUsage > 3)
                        {
                            Config.DebugShowVBUsage = -1;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Cycles -1..1, shown as None, Actor and Land; right at 1 wraps to -1 and
                        // left at -1 wraps to 1.
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugShowColl--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugShowColl++;}

                        if (Config.DebugShowColl < -1)
                        {
                            Config.DebugShowColl = 1;
                        }
                        if (Config.DebugShowColl > 1)
                        {
                            Config.DebugShowColl = -1;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Row 4 toggles Config.DebugInvincible; this only records the flag for
                        // whatever code reads it.
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            if (false == Config.DebugInvincible)
                            {
                                Config.DebugInvincible = true;
                            }
                            else
                            {
                                Config.DebugInvincible = false;
                            }
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Row 5 toggles Config.DebugFreeMove in the same way as the rows above.
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            if (false == Config.DebugFreeMove)
                            {
                                Config.DebugFreeMove = true;
                            }
                            else
                            {
                                Config.DebugFreeMove = false;
                        }
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Row 6 toggles Config.DebugGhostVision; this is the last row on page 0,
                        // which matches the cursor maximum of 6.
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            if (false == Config.DebugGhostVision)
                            {
                                Config.DebugGhostVision = true;
                            }
                            else
                            {
                                Config.DebugGhostVision = false;
                            }
                        }
                    }
                    cursorPos++;
                }
                // Page 1 is a log viewer: row 1 and row 3 both step DebugLogLineIndex, and row 2
                // picks which log file to show.
                if (Config.DebugPage == 1)
                {
                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            // The outer check guarantees a press; these inner checks apply each
                            // direction separately, so pressing both in one frame cancels out.
                            if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugLogLineIndex--;}
                            if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugLogLineIndex++;}

                            // The line index has a floor of 0 but no upper bound here; the display
                            // shows it multiplied by 3.
                            if (Config.DebugLogLineIndex < 0)
                            {
                                Config.DebugLogLineIndex = 0;
                            }
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            // The file count is re-read from Rat.Dbg.Log on every press, so files
                            // created since the last press are included before the index wraps.
                            Config.DebugLogFileCount = Rat.Dbg.Log.GetFileCount();
                            
                            if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugLogFileIndex--;}
                            if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugLogFileIndex++;}

                            // Wraps across the available files: with 3 files, right at index 2
                            // gives 3, which becomes 0, and left at 0 gives -1, which becomes 2.
                            if (Config.DebugLogFileIndex > Config.DebugLogFileCount - 1)
                            {
                                Config.DebugLogFileIndex = 0;
                            }
                            if (Config.DebugLogFileIndex < 0)
                            {
                                Config.DebugLogFileIndex = Config.DebugLogFileCount - 1;
                            }
                            
                            // The shown path is refreshed from the new index immediately, so the
                            // display line never lags behind the selection.
                            Config.DebugLogFilePath = Rat.Dbg.Log.GetFileName(Config.DebugLogFileIndex);
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugLogLineIndex--;}
                            if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugLogLineIndex++;}

                            if (Config.DebugLogLineIndex < 0)
                            {
                                Config.DebugLogLineIndex = 0;
                            }
                        }
                    }
                    cursorPos++;
                }
                // Page 2 holds one-shot tools: memory dump, teleport with its X and Y, and
                // epilogue with its type, on rows 1 to 6.
                if (Config.DebugPage == 2)
                {
                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            // A full collection is forced first, so the system memory dump is
                            // taken after unreachable managed objects have been collected.
                            GC.Collect();
                            global::Sce.PlayStation.Core.Environment.SystemMemory.Dump();
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            // Only records the request and the target coordinates on gameData; the
                            // actual move is performed by whatever code reads TeleportRequested.
                            gameData.TeleportRequested = true;
                            gameData.TeleportOriginX = Config.DebugTeleportX;
                            gameData.TeleportOriginY = Config.DebugTeleportY;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Both trigger and repeat are accepted, so holding a direction keeps
                        // stepping by 10 units; X and Y have no bounds here.
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckRepeatLeftDebug()) {Config.DebugTeleportX = Config.DebugTeleportX - 10;}
                        if (true == GPad.Instance().CheckTrigRightDebug() || true == GPad.Instance().CheckRepeatRightDebug()) {Config.DebugTeleportX = Config.DebugTeleportX + 10;}
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckRepeatLeftDebug()) {Config.DebugTeleportY = Config.DebugTeleportY - 10;}
                        if (true == GPad.Instance().CheckTrigRightDebug() || true == GPad.Instance().CheckRepeatRightDebug()) {Config.DebugTeleportY = Config.DebugTeleportY + 10;}
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            // Requests the epilogue through gameData. DebugDenouement is false
                            // only for type 0 and true for any other value.
                            gameData.CallEpilogue = true;
                            
                            if (0 == Config.DebugEpilogueType)
                            {
                                gameData.DebugDenouement = false;
                            }
                            else
                            {
                                gameData.DebugDenouement = true;
                            }
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            // Toggles the epilogue type between 0 (Normal) and 1 (Denouement); set
                            // it before executing the row above it.
                            if (0 == Config.DebugEpilogueType)
                            {
                                Config.DebugEpilogueType = 1;
                            }
                            else
                            {
                                Config.DebugEpilogueType = 0;
                            }
                        }
                    }
                    cursorPos++;
                }

                // Page 4 is a weapon generator. Row 1 copies all six selections into gameData and
                // raises CreateWeaponRequested, so the rows below must be set before executing it.
                if (Config.DebugPage == 4)
                {
                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        if (true == GPad.Instance().CheckTrigLeftDebug() || true == GPad.Instance().CheckTrigRightDebug())
                        {
                            // The values are copied at the moment of the press, so later edits to
                            // the rows below do not change a request that has already been made.
                            gameData.CreateWeaponRequested = true;
                            gameData.CreateWeaponType = Config.DebugWeaponType;
                            gameData.CreateWeaponLevel = Config.DebugWeaponLevel;
                            gameData.CreateWeaponModA = Config.DebugModA;
                            gameData.CreateWeaponModALevel = Config.DebugModALevel;
                            gameData.CreateWeaponModB = Config.DebugModB;
                            gameData.CreateWeaponModBLevel = Config.DebugModBLevel;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // The weapon type cycles 0..4, shown as BST, SPR, HOM, EXP and MIN; right
                        // at 4 wraps to 0.
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugWeaponType--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugWeaponType++;}

                        if (Config.DebugWeaponType < 0)
                        {
                            Config.DebugWeaponType = 4 ;
                        }
                        if (Config.DebugWeaponType > 4)
                        {
                            Config.DebugWeaponType = 0;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // The weapon level cycles 0..2; left at 0 wraps to 2.
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugWeaponLevel--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugWeaponLevel++;}

                        if (Config.DebugWeaponLevel < 0)
                        {
                            Config.DebugWeaponLevel = 2;
                        }
                        if (Config.DebugWeaponLevel > 2)
                        {
                            Config.DebugWeaponLevel = 0;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Modifier A cycles -1..4, where -1 is shown as "-" and 0..4 as Rate,
                        // Range, Speed, Slow and Weight.
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugModA--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugModA++;}

                        if (Config.DebugModA < -1)
                        {
                            Config.DebugModA = 4;
                        }
                        if (Config.DebugModA > 4)
                        {
                            Config.DebugModA = -1;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // The modifier A level cycles 0..3. It is kept and copied even while
                        // modifier A is -1, although the display then shows "-".
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugModALevel--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugModALevel++;}

                        if (Config.DebugModALevel < 0)
                        {
                            Config.DebugModALevel = 3;
                        }
                        if (Config.DebugModALevel > 3)
                        {
                            Config.DebugModALevel = 0;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // Modifier B cycles -1..4 with the same labels as modifier A.
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugModB--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugModB++;}

                        if (Config.DebugModB < -1)
                        {
                            Config.DebugModB = 4;
                        }
                        if (Config.DebugModB > 4)
                        {
                            Config.DebugModB = -1;
                        }
                    }
                    cursorPos++;

                    if (Config.DebugConsoleCursor == cursorPos)
                    {
                        // The modifier B level cycles 0..3 and is the last row on page 4, which
                        // matches the cursor maximum of 7.
                        if (true == GPad.Instance().CheckTrigLeftDebug()) {Config.DebugModBLevel--;}
                        if (true == GPad.Instance().CheckTrigRightDebug()) {Config.DebugModBLevel++;}

                        if (Config.DebugModBLevel < 0)
                        {
                            Config.DebugModBLevel = 3;
                        }
                        if (Config.DebugModBLevel > 3)
                        {
                            Config.DebugModBLevel = 0;
                        }
                    }
                    cursorPos++;
                }
            }
        }

        /// <summary>
        /// Clears the pad's console mode under exactly the opposite of the open condition in
        /// updateDebugBegin, so the mode stays on only while the console is open. This is compiled
        /// only in RATDEBUG builds.
        /// </summary>
        [System.Diagnostics.Conditional("RATDEBUG")]
        private void updateDebugEnd()
        {
            // Either debug mode being off or debug Select being released is enough to leave
            // console mode.
            if (false == Config.Debug || false == GPad.Instance().CheckScanSelectDebug())
            {
                GPad.Instance().SetDebugConsoleMode(false);
            }
        }

        /// <summary>
        /// Virtual hook for the game loop. It builds a fresh sub-scene matching
        /// gameData.NextSubscnene and hands it the shared gameData. Since NextSubscnene holds one
        /// value, at most one of the three branches runs. This method does not clear NextSubscnene,
        /// so a new instance is created on every call where it still names Init, Title or Main.
        /// </summary>
        protected virtual bool updateImplMarine(float subTime)
        {
            // ゲーム待機中
            if (gameData.NextSubscnene == GameData.SubsceneType.Init)
            {
                // The assignment replaces any current sub-scene, and Initialize receives gameData
                // rather than appData.
                SubScene = new InitGame();
                SubScene.Initialize(gameData);
            }

            // savedataにもよるけどスタート
            if (gameData.NextSubscnene == GameData.SubsceneType.Title)
            {
                SubScene = new TitleScene();
                SubScene.Initialize(gameData);
            }

            // main game
            if (gameData.NextSubscnene == GameData.SubsceneType.Main)
            {
                SubScene = new MarineMain();
                SubScene.Initialize(gameData);
            }

            // The base version never asks to close; overrides can return true to end the scene.
            return false;
        }

        /// <summary>
        /// Calls each view's Update in list order with the same subTime that updateImpl received.
        /// </summary>
        protected void updateView(float subTime)
        {
            for (int i=0; i < viewList.Count; i++)
            {
                viewList[i].Update(subTime);
            }
        }

        /// <summary>
        /// One timestamp both ends the previous interval and starts the next. FrameTime therefore
        /// measures the time between successive passes through this point, which is the basis of
        /// the "Scene f/s" line.
        /// </summary>
        protected void updateFPS()
        {
            long currentTime = gameData.Stopwatch.ElapsedMilliseconds;
            gameData.FrameTime.SetEndTime(currentTime);
            gameData.FrameTime.SetBeginTime(currentTime);
        }

        /// <summary>
        /// Virtual hook. Drawing is enabled only while no sub-scene is held, waitForDraw is always
        /// false, and the renderer's load mode is switched off on every call.
        /// </summary>
        protected virtual void updateDrawProtcol(out bool drawEnable, out bool waitForDraw)
        {
            // サブシーンを抱えていない時だけ、ドロープロシージャを開始する
            if (null != SubScene)
            {
                drawEnable = false;
            }
            else
            {
                drawEnable = true;
            }
            // 待機はしない
            waitForDraw = false;
            
            // Runs on every update, so any load mode set during this frame's update is cleared
            // before drawing.
            Renderer.Instance().SetLoadMode(false);
        }

        /// <summary>
        /// Returns true when either of the two files exists under /Documents, and false only when
        /// neither does.
        /// </summary>
        protected bool recordExists()
        {            
            if (File.Exists("/Documents/Record.txt") == true || File.Exists("/Documents/temp.txt") == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Virtual hook for recording peak rect counts; the base version records only the view,
        /// ASCII and debug writers.
        /// </summary>
        protected virtual void updateSpriteCountMax()
        {
            updateRectCountMaxGame();
        }
        /// <summary>
        /// Keeps running maxima that are never reset here. For example, counts of 120 then 80 leave
        /// MaxRectView at 120. Debug page 3 shows these peaks.
        /// </summary>
        protected void updateRectCountMaxGame()
        {
            gameData.MaxRectView = Math.Max(gameData.MaxRectView, gameData.ViewSpriter.GetNaxRectCount());
            gameData.MaxRectAscii = Math.Max(gameData.MaxRectAscii, gameData.AsciiWriter.GetNaxRectCount());

            gameData.MaxRectDebug = Math.Max(gameData.MaxRectDebug, gameData.DebugWriter.GetNaxRectCount());
        }
        /// <summary>
        /// Sealed. Builds this frame's meshes and then queues the render requests, which refer to
        /// the meshes by name, so mesh building must come first.
        /// </summary>
        protected sealed override void addRenderRequestImpl()
        {
            // 描画スキップ
            if (0 < gameData.SkipRender)
            {
                // While SkipRender is positive, each call skips all mesh building and requests and
                // decrements it; starting from 2, two frames are skipped.
                gameData.SkipRender--;
                return ;
            }

            // UpdateSpriteTime spans mesh building and RenderRequestTime spans request queuing;
            // they feed the Sprite and Request lines of the FPS panel.
            gameData.UpdateSpriteTime.SetBeginTime(gameData.Stopwatch.ElapsedMilliseconds);

            // The derived-scene hook runs before the common spriter and ASCII meshes are rebuilt.
            createSpriteRect();
            this.createSpriteCommon();
            // This call is removed without RATDEBUG; the debug mesh is then never rebuilt here.
            this.createDebugSpriteCommon();

            gameData.UpdateSpriteTime.SetEndTime(gameData.Stopwatch.ElapsedMilliseconds);
            
            gameData.RenderRequestTime.SetBeginTime(gameData.Stopwatch.ElapsedMilliseconds);

            // Requests from a derived scene are queued before the common spriter, ASCII and debug
            // groups.
            addRenderRequest();
            addRenderCommon();

            gameData.RenderRequestTime.SetEndTime(gameData.Stopwatch.ElapsedMilliseconds);
        }
        
        /// <summary>
        /// Empty hook for derived scenes to build their own meshes before the common ones.
        /// </summary>
        protected virtual void createSpriteRect()
        {
        }

        /// <summary>
        /// For every spriter, and then for the ASCII writer: set a 960 by 544 screen, clear the old
        /// rects, let every view add its rects or text, then build a mesh source and pass it to the
        /// renderer. Clearing first means nothing carries over from the previous frame.
        /// </summary>
        private void createSpriteCommon()
        {
            // spriterListの数だけループ
            for (int n=0; n < spriterList.Count; n++)
            {
                SpriteFact sprt = spriterList[n];

                string spriterMeshName = sprt.GetMeshName();

                // The screen is given as origin plus size, so right - left and bottom - top pass a
                // width of 960 and a height of 544.
                float left = 0;
                float right = 960;
                float top = 0;
                float bottom = 544;
                sprt.SetScrreen(left, top, right - left, bottom - top);
                
                sprt.ClearRect();
                for (int win=0; win < viewList.Count; win++)
                {
                    // sprt is a local copy of the list reference, so a view reassigning it through
                    // ref changes only this local; it does not change spriterList.
                    viewList[win].AddRectToSpriter(ref sprt, spriterMeshName);
                }
                
                MeshSource meshSource;
                sprt.CreateMeshSource(out meshSource, spriterMeshName);
                // Only a non-null mesh source is handed to the renderer; otherwise nothing is
                // added for this spriter this frame.
                if (null != meshSource)
                {
                    Renderer.Instance().AddSpriteMeshSource(meshSource);
                }
            }

            {
                float left = 0;
                float right = 960;
                float top = 0;
                float bottom = 544;
                gameData.AsciiWriter.SetScrreen(left, top, right - left, bottom - top);
                
                gameData.AsciiWriter.ClearRect();
                for (int win=0; win < viewList.Count; win++)
                {
                    // Passed by ref, so a view's method can replace gameData.AsciiWriter itself,
                    // and the calls below would then use the replacement.
                    viewList[win].AddTextToWriter(ref gameData.AsciiWriter);
                }
                
                MeshSource meshSource;
                gameData.AsciiWriter.CreateMeshSource(out meshSource, gameData.AsciiWriter.GetMeshName());
                if (null != meshSource)
                {
                    Renderer.Instance().AddSpriteMeshSource(meshSource);
                }
            }
        }

        /// <summary>
        /// Rebuilt every frame in RATDEBUG builds, even when Config.Debug is off. addRenderCommon
        /// queues its render request only while Config.Debug is true.
        /// </summary>
        [System.Diagnostics.Conditional("RATDEBUG")]
        private void createDebugSpriteCommon()
        {
            {
                float left = 0;
                float right = 960;
                float top = 0;
                float bottom = 544;
                gameData.DebugWriter.SetScrreen(left, top, right - left, bottom - top);
                
                gameData.DebugWriter.ClearRect();
                // The top of the error manager is shown at a fixed position whenever one is
                // present, independent of the debug flag.
                if (ErrorManager.Peek() != null)
                {
                    gameData.DebugWriter.AddTextSimple(ErrorManager.Peek(), 50, 460);
                }
                
                if (true == Config.Debug)
                {
                    // Scene-specific debug text is added before the common text, on the same
                    // writer and mesh.
                    this.addDebugTextRectsScene();
                    this.addDebugTextRectsCommon();
                }
                
                MeshSource meshSource;
                gameData.DebugWriter.CreateMeshSource(out meshSource, gameData.DebugWriter.GetMeshName());
                if (null != meshSource)
                {
                    Renderer.Instance().AddSpriteMeshSource(meshSource);
                }
            }
        }
        /// <summary>
        /// Empty hook for derived scenes to queue their own render requests ahead of the common
        /// ones.
        /// </summary>
        protected virtual void addRenderRequest()
        {
        }
        /// <summary>
        /// Each spriter gets its own group followed by one mesh request naming its mesh, in list
        /// order. The ASCII mesh comes after all spriters, and the debug mesh comes last, only
        /// while debug mode is on.
        /// </summary>
        private void addRenderCommon()
        {
            // sprite mesh
            for (int n=0; n < spriterList.Count; n++)
            {
                Renderer.Instance().AddRenderRequestGroup("", false, new Vector4(0,0,0,1f), false, false, BlendMode.Alpha, Renderer.ShaderID.SpriteColor);
                Renderer.Instance().AddMeshRenderRequest(spriterList[n].GetMeshName(), 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0, 1f, 1f ,1f ,1f ,1f);
            }

            // Uses the same group settings as the spriters: alpha blend with the SpriteColor
            // shader.
            Renderer.Instance().AddRenderRequestGroup("", false, new Vector4(0,0,0,1f), false, false, BlendMode.Alpha, Renderer.ShaderID.SpriteColor);
            Renderer.Instance().AddMeshRenderRequest(gameData.AsciiWriter.GetMeshName(), 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0, 1f, 1f ,1f ,1f ,1f);

            // debug writer
            if (true == Config.Debug)
            {
                // The debug text group uses the Sprite shader rather than SpriteColor.
                Renderer.Instance().AddRenderRequestGroup("", false, new Vector4(0,0,0,1f), false, false, BlendMode.Alpha, Renderer.ShaderID.Sprite);
                Renderer.Instance().AddMeshRenderRequest(gameData.DebugWriter.GetMeshName(), 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0, 1f, 1f ,1f ,1f ,1f);
            }
        }
        
        /// <summary>
        /// Empty hook for derived scenes to add debug text; it is called only while Config.Debug is
        /// true.
        /// </summary>
        protected virtual void addDebugTextRectsScene()
        {
            
        }
        
        /// <summary>
        /// Writes all common debug text. Each row's y is 16 less than the previous one, and blocks
        /// sit at fixed positions: the label at (50,500), the save phase at (50,480), the console
        /// from (300,460), the FPS panel from (650,500), loader counts at x 700 and vertex buffer
        /// usage from (50,450).
        /// </summary>
        private void addDebugTextRectsCommon()
        {
            float screenX = 50;
            float screenY = 500;
            gameData.DebugWriter.AddTextSimple("Debug Mode" , screenX, screenY);
            screenY = screenY - 16;
            
            // The save phase line appears only while CoreData.Saving is true.
            if (CoreData.Saving == true)
            {
                float sx = 50;
                float sy = 480;
                gameData.DebugWriter.AddTextSimple("Saving Phase : " + CoreData.SavePhase.ToString(), sx, sy);
            }
            
            // The console text mirrors the row order of updateDebugBegin, and "->" marks the row
            // its input code is currently editing.
            if (Config.DebugConsoleOpened == true)
            {
                string cont;
                int cursorPos = 0;
                
                float sx = 300;
                float sy = 460;
                if (Config.DebugConsoleCursor == cursorPos)
                {
                                cont = "->";
                }
                else
                {
                    cont = "  ";
                }
                
                // For example, page 2 with the cursor on row 0 reads "->Debug Menu (2/4)", drawn
                // 16 units left of the item rows.
                cont = cont + "Debug Menu (" + Config.DebugPage.ToString() + "/4)";
                gameData.DebugWriter.AddTextSimple(cont, sx - 16, sy);
                sy = sy - 16;
                cursorPos++;
                
                if (Config.DebugPage == 0)
                {
                    // cursor
                                if (Config.DebugConsoleCursor == cursorPos)
                                {
                                    cont = "->";
                                }
                                else
                                {
                                    cont = "  ";
                                }
                                cont = cont + "Show FPS : ";
                                if (true == Config.DebugShowFPS)
                                {
                                    cont = cont + "ON" ;
                                }
                                else
                                {
                                    cont = cont + "OFF" ;
                                }
                                // write
                                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                                sy = sy - 16;
                                cursorPos++;
                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Show VB Usage : ";
                    // Each value gets its own check, so a value outside -1..3 leaves the label
                    // with no suffix.
                    if (true == (-1 == Config.DebugShowVBUsage))
                    {
                        cont = cont + "None" ;
                    }
                    if (true == (0 == Config.DebugShowVBUsage))
                    {
                        cont = cont + "PU" ;
                    }
                    if (true == (1 == Config.DebugShowVBUsage))
                    {
                        cont = cont + "PUC" ;
                    }
                    if (true == (2 == Config.DebugShowVBUsage))
                    {
                        cont = cont + "PUC(I)" ;
                    }
                    if (true == (3 == Config.DebugShowVBUsage))
                    {
                        cont = cont + "PUCW" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Show Coll. : ";
                    if (true == (-1 == Config.DebugShowColl))
                    {
                        cont = cont + "None" ;
                    }
                    if (true == (0 == Config.DebugShowColl))
                    {
                        cont = cont + "Actor" ;
                    }
                    if (true == (1 == Config.DebugShowColl))
                    {
                        cont = cont + "Land" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Invincible : ";
                    if (true == Config.DebugInvincible)
                    {
                        cont = cont + "ON" ;
                    }
                    else
                    {
                        cont = cont + "OFF" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Free Moving : ";
                    if (true == Config.DebugFreeMove)
                    {
                        cont = cont + "ON" ;
                    }
                    else
                    {
                        cont = cont + "OFF" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Ghost Vision : ";
                    if (true == Config.DebugGhostVision)
                    {
                        cont = cont + "ON" ;
                    }
                    else
                    {
                        cont = cont + "OFF" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;
                    
                }

                if (Config.DebugPage == 1)
                {
                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Show Log (Exec) : ";
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    // The path is filled lazily from the current index when empty, and falls back
                    // to "(not found)" when the log returns an empty name.
                    if ("" == Config.DebugLogFilePath)
                    {
                        Config.DebugLogFilePath = Log.GetFileName(Config.DebugLogFileIndex);
                        if ("" == Config.DebugLogFilePath)
                        {
                            Config.DebugLogFilePath = "(not found)";
                        }
                    }
                    // A negative count is treated as not yet read and is fetched once from the
                    // log.
                    if (Config.DebugLogFileCount < 0)
                    {
                        Config.DebugLogFileCount = Rat.Dbg.Log.GetFileCount();
                    }
                    cont = cont + "  File : ";
                    // The path follows the closing parenthesis directly. With index 1, a count of
                    // 3 and path p, this reads "  File : (1/3)p" after the cursor mark.
                    cont = cont + "(" + Config.DebugLogFileIndex.ToString();
                    cont = cont + "/" + Config.DebugLogFileCount.ToString()+ ")";
                    cont = cont + Config.DebugLogFilePath;

                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    // The shown line is three times the stored index, so an index of 4 displays
                    // "Line : 12".
                    cont = cont + "  Line : " + (Config.DebugLogLineIndex * 3).ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    
                    // log file contents
                    for (int n=0; n < Config.DebugLogLines.Count; n++)
                    {
                        gameData.DebugWriter.AddTextSimple(Config.DebugLogLines[n], 10, sy);
                        sy = sy - 16;
                    }
                }
                
                if (Config.DebugPage == 2)
                {
                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Mem Usage Dump (Exec) : ";
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Teleport (Exec) : ";
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  X : " + Config.DebugTeleportX.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  Y : " + Config.DebugTeleportY.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Call Epilogue (Exec) : ";
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  Type : ";
                    if (0 == Config.DebugEpilogueType)
                    {
                        cont = cont + "  Normal" ;
                    }
                    else
                    {
                        cont = cont + "  Denouement" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;
                }
                
                // Page 3 has no selectable rows; it only lists peak rect counts, matching the
                // cursor being held at row 0.
                if (Config.DebugPage == 3)
                {
                    cont = "MaxRect : ";
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;

                    // Only the View, Ascii and Debug peaks are raised by updateRectCountMaxGame;
                    // the remaining fields are shown as they currently stand in gameData.
                    cont = "  View " + gameData.MaxRectView.ToString();
                    cont = cont + "  Ascii " + gameData.MaxRectAscii.ToString();
                    cont = cont + "  Debug " + gameData.MaxRectDebug.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    
                    cont = "  Title " + gameData.MaxRectTitle.ToString();
                    cont = cont + "  TitleAdd " + gameData.MaxRectTitleAdd.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    
                    cont = "  Found " + gameData.MaxRectFound.ToString();
                    cont = cont + "  Light " + gameData.MaxRectLight.ToString();
                    cont = cont + "  VFX " + gameData.MaxRectVFX.ToString();
                    cont = cont + "  Add " + gameData.MaxRectVFXAdd.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    
                    cont = "  Coll " + gameData.MaxRectColl.ToString();
                    cont = cont + "  Sha " + gameData.MaxRectShadow.ToString();
                    cont = cont + "  Sha2 " + gameData.MaxRectShadow2.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    
                    cont = "  PoA " + gameData.MaxRectPortA.ToString();
                    cont = cont + "  PoB " + gameData.MaxRectPortB.ToString();
                    cont = cont + "  Epi " + gameData.MaxRectEpilogue.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                }
                // Page 4 rows appear in the same order as the generator rows in updateDebugBegin:
                // execute, type, level, then modifier A and B with their levels.
                if (Config.DebugPage == 4)
                {
                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "Generate Weapon (Exec) : ";
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  Type : ";
                    if (Config.DebugWeaponType == 0)
                    {
                        cont = cont + "BST" ;
                    }
                    if (Config.DebugWeaponType == 1)
                    {
                        cont = cont + "SPR" ;
                    }
                    if (Config.DebugWeaponType == 2)
                    {
                        cont = cont + "HOM" ;
                    }
                    if (Config.DebugWeaponType == 3)
                    {
                        cont = cont + "EXP" ;
                    }
                    if (Config.DebugWeaponType == 4)
                    {
                        cont = cont + "MIN" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  Lvl : " + Config.DebugWeaponLevel.ToString();
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  ModA : ";
                    if (Config.DebugModA == -1)
                    {
                        cont = cont + "-" ;
                    }
                    if (Config.DebugModA == 0)
                    {
                        cont = cont + "Rate" ;
                    }
                    if (Config.DebugModA == 1)
                    {
                        cont = cont + "Range" ;
                    }
                    if (Config.DebugModA == 2)
                    {
                        cont = cont + "Speed" ;
                    }
                    if (Config.DebugModA == 3)
                    {
                        cont = cont + "Slow" ;
                    }
                    if (Config.DebugModA == 4)
                    {
                        cont = cont + "Weight" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  ModA Lvl : ";
                    // The level is shown as "-" whenever its modifier is -1, although the stored
                    // level is still copied on generation.
                    if (Config.DebugModA == -1)
                    {
                        cont = cont + "-" ;
                    }
                    else
                    {
                        cont = cont + Config.DebugModALevel.ToString();
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  ModB : ";
                    if (Config.DebugModB == -1)
                    {
                        cont = cont + "-" ;
                    }
                    if (Config.DebugModB == 0)
                    {
                        cont = cont + "Rate" ;
                    }
                    if (Config.DebugModB == 1)
                    {
                        cont = cont + "Range" ;
                    }
                    if (Config.DebugModB == 2)
                    {
                        cont = cont + "Speed" ;
                    }
                    if (Config.DebugModB == 3)
                    {
                        cont = cont + "Slow" ;
                    }
                    if (Config.DebugModB == 4)
                    {
                        cont = cont + "Weight" ;
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;

                    // cursor
                    if(Config.DebugConsoleCursor == cursorPos)
                    {
                        cont = "->";
                    }
                    else
                    {
                        cont = "  ";
                    }
                    cont = cont + "  ModB Lvl : ";
                    if (Config.DebugModB == -1)
                    {
                        cont = cont + "-" ;
                    }
                    else
                    {
                        cont = cont + Config.DebugModBLevel.ToString();
                    }
                    // write
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy = sy - 16;
                    cursorPos++;
                }
                
            }
            // fps
            if (true == Config.DebugShowFPS)
            {
                // The renderer reports average, shortest and longest times for four stages: frame,
                // mesh load, sprite load and render.
                float frameAverage, frameShortest, frameLongest, meshAverage, meshShortest, meshLongest, spriteAverage, spriteShortest, spriteLongest, renderAverage, renderShortest, renderLongest;
                Renderer.Instance().GetDrawStatus(out frameAverage, out frameShortest, out frameLongest, out meshAverage, out meshShortest, out meshLongest, out spriteAverage, out spriteShortest, out spriteLongest, out renderAverage, out renderShortest, out renderLongest);
                
                string cont;
                float sx = 650;
                float sy = 500;

                cont = "Scene : ";
                // Guards the division: an average of 16.7 ms gives 1000 / 16.7, shown as "59.9
                // f/s", while an average of 0 leaves the line without a rate.
                if (gameData.FrameTime.Average != 0)
                {
                    float sceneFPS = 1000f / (float)gameData.FrameTime.Average;
                    cont = cont + sceneFPS.ToString("F1") + " f/s";
                }
                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;
                
                cont = "Frame   : ";
                // The "0" format rounds to a whole number and PadLeft(2) right-aligns it, so 7.4
                // shows as " 7"; values of 100 or more take three characters and break the
                // alignment.
                cont = cont + gameData.FrameTime.Shortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.FrameTime.Average.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.FrameTime.Longest.ToString("0").PadLeft(2) + "ms";

                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                cont = "Update  : ";
                cont = cont + gameData.UpdateTime.Shortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.UpdateTime.Average.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.UpdateTime.Longest.ToString("0").PadLeft(2) + "ms";

                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                cont = "Sprite  : ";
                cont = cont + gameData.UpdateSpriteTime.Shortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.UpdateSpriteTime.Average.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.UpdateSpriteTime.Longest.ToString("0").PadLeft(2) + "ms";

                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                cont = "Request : ";
                cont = cont + gameData.RenderRequestTime.Shortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.RenderRequestTime.Average.ToString("0").PadLeft(2) + " / ";
                cont = cont + gameData.RenderRequestTime.Longest.ToString("0").PadLeft(2) + "ms";

                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                // The extra step leaves a blank row between the scene timings and the renderer
                // timings.
                sy -= 16;
                // renderer
                cont = "Draw      : ";
                // Same zero guard as the scene rate, applied to the renderer's average frame time.
                if (frameAverage != 0)
                {
                    float drawFPS = 1000f / (float)frameAverage;
                    cont = cont + drawFPS.ToString("F1") + " f/s";
                }

                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                cont = "Frame     : ";
                cont = cont + frameShortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + frameAverage.ToString("0").PadLeft(2) + " / ";
                cont = cont + frameLongest.ToString("0").PadLeft(2) + "ms";
                                
                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                cont = "Load Mesh : ";
                cont = cont + meshShortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + meshAverage.ToString("0").PadLeft(2) + " / ";
                cont = cont + meshLongest.ToString("0").PadLeft(2) + "ms";

                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                cont = "Load Spr  : ";
                cont = cont + spriteShortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + spriteAverage.ToString("0").PadLeft(2) + " / ";
                cont = cont + spriteLongest.ToString("0").PadLeft(2) + "ms";

                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                cont = "Render    : ";
                cont = cont + renderShortest.ToString("0").PadLeft(2) + " / ";
                cont = cont + renderAverage.ToString("0").PadLeft(2) + " / ";
                cont = cont + renderLongest.ToString("0").PadLeft(2) + "ms";
                
                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;

                // The loader counts use fixed positions independent of sy, so they do not move
                // with the rows above.
                int remain = MarineLoader.Instance().GetLoadCountRemain();
                string s1 = "Def to Load Remain  : " + remain.ToString("0").PadLeft(2);
                gameData.DebugWriter.AddTextSimple(s1, 700, 50);

                remain = MarineLoader.Instance().GetMeashCountRemain();
                string s2 = "Mesh to Load Remain : " + remain.ToString("0").PadLeft(2);
                gameData.DebugWriter.AddTextSimple(s2, 700, 30);
            }
            // vb usage
            if (Config.DebugShowVBUsage >= 0)
            {
                string cont;
                float sx = 50;
                float sy = 450;

                // Defaults to non-indexed PU; the checks below override this for values 1 to 3.
                VertexSet vs = VertexSet.PU;
                bool index = false;
                if (Config.DebugShowVBUsage == 0)
                {
                    vs = VertexSet.PU;
                    index = false;
                }
                if (Config.DebugShowVBUsage == 1)
                {
                    vs = VertexSet.PUC;
                    index = false;
                }
                if (Config.DebugShowVBUsage == 2)
                {
                    vs = VertexSet.PUC;
                    index = true;
                }
                if (Config.DebugShowVBUsage == 3)
                {
                    vs = VertexSet.PUCW;
                    index = false;
                }
                if (Config.DebugShowVBUsage == 2)
                {
                    index = true;
                }
                List<int> listSize;
                List<int> listUsage;
                List<int> listMax;
                List<int> listAverage;
                // Fills four lists for the chosen vertex set and indexed flag; the loop below
                // indexes all four using listSize's count.
                VBPoolList.GetSizeAndUsage(out listSize, out listUsage, out listMax, out listAverage, vs, index );
                
                cont = "VBufer Usage ";
                if (Config.DebugShowVBUsage == 0)
                {
                    cont = cont + "(PU) :";
                }
                if (Config.DebugShowVBUsage == 1)
                {
                    cont = cont + "(PUC) :";
                }
                if (Config.DebugShowVBUsage == 2)
                {
                    cont = cont + "(indexed PUC) :";
                }
                if (Config.DebugShowVBUsage == 3)
                {
                    cont = cont + "(PUCW) :";
                }
                gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                sy -= 16;
                
                for (int i=0; i < listSize.Count; i++)
                {
                    // Each row reads size, usage, max and average; for example, values of 64, 10,
                    // 12 and 8 print "  64 : 10 / 12 / 8".
                    cont = "  ";
                    cont = cont + listSize[i].ToString() + " : ";
                    cont = cont + listUsage[i].ToString() + " / ";
                    cont = cont + listMax[i].ToString() + " / ";
                    cont = cont + listAverage[i].ToString();
                    gameData.DebugWriter.AddTextSimple(cont, sx, sy);
                    sy -= 16;
                }
                
            }
        }
    }
}
