using System;
using System.IO;
using Rat;
using Rat.Inp;
using Rat.Wnd;
using Rat.Gra;
using Rat.Scn;
using Rat.Snd;
using Marine.View;
using Sce.PlayStation.Core;

namespace Marine.Scene
{
	/// <summary>
	/// Runs the title menu. Initialization builds TitleView, reads the language and enter-button
	/// settings from the record file, and applies them. Each update handles the confirm buttons and
	/// up/down cursor moves, skipping cursor 0 when no record exists. When the view finishes, the
	/// chosen language file is loaded, the Main subscene is queued, and the scene ends.
	/// addRenderRequest draws the title sprites in a normal pass and an additive pass.
	/// </summary>
	public class TitleScene : MarineGame
	{

		protected TitleData titleData;

		/// <summary>
		/// Cursor 0 leads to loading the record, 2 toggles language and 3 toggles the enter button.
		/// </summary>
		protected int CurrsorIdx = 0;
		/// <summary>
		/// 0 selects Japanese and 1 English when the view finishes.
		/// </summary>
		protected int LangID = 0;

		public TitleScene ()
		{
		}
		
		protected override void initializeImpl (Object parentData)
		{
			titleData = new TitleData ((GameData)parentData);
			gameData = titleData.parentDataRef; 
			appData = gameData.parentDataRef;
			
			spriterList.Add (gameData.ViewSpriter);
			spriterList.Add (titleData.TitleSpriter);
			spriterList.Add (titleData.TitleAddSpriter);
			// The cursor starts at 0 when a record exists and at 1 when it does not.
			titleData.TitleView = new TitleView (recordExists () ? 0 : 1);
			CurrsorIdx = titleData.TitleView.CursorIndex;
			viewList.Add (titleData.TitleView);
			int enterID = 0;
			// enterID 0 makes circle the enter button; any other value makes it not.
			checkSettings (out LangID, out enterID);
			if (enterID == 0) {
				MarineInput.CircleIsEnter = true;
			} else {
				MarineInput.CircleIsEnter = false;
			}
			
			titleData.TitleView.SetLanguageID (LangID);
			titleData.TitleView.SetEnterButtonType (enterID);
			
			//ロード完了によるデータ削除
			System.GC.Collect ();
		}
		
		protected override bool updateImplMarine (float subTime)
		{
			//エンターしたとき、Continueの場合のみロードする。
			if (GPad.Instance().CheckTrigCircle () ||
				GPad.Instance ().CheckTrigCross () ||
				GPad.Instance ().CheckTrigStart ()) {
			
				// Any LangID other than 1 becomes 1, so the value always settles to 0 or 1.
				if (titleData.TitleView.CursorIndex == 2) {
					//言語切り替え
					if (LangID == 1) {
						LangID = 0;
					} else {
						LangID = 1;
					}
					titleData.TitleView.SetLanguageID (LangID);
					titleData.TitleView.TriggerButton ();
				} else if (titleData.TitleView.CursorIndex == 3) {
					//エンターボタン切り替え
					MarineInput.Toggle ();
					int type = 0;
					// The type is read back after Toggle, so the view shows the new setting.
					if (!MarineInput.CircleIsEnter) {
						type = 1;
					}
					
					titleData.TitleView.SetEnterButtonType (type);
					titleData.TitleView.TriggerButton ();
				} else {
					titleData.TitleView.TriggerButton ();
				}
			}
			
			// The language file is loaded only here, after the view has finished.
			if (titleData.TitleView.IsFinish ()) {
				//言語確定
				if (LangID == 0) {
					gameData.SelectedLanguage = GameData.Language.Japanese;
					Language.LoadFromFile (LanguageID.Japanese, "Language/Japanese.txt");
				} else {
					gameData.SelectedLanguage = GameData.Language.English;
					Language.LoadFromFile (LanguageID.English, "Language/English.txt");
				}
				gameData.NextSubscnene = GameData.SubsceneType.Main;    
				gameData.LoadRecord = false;
				if (titleData.TitleView.CursorIndex == 0) {
					gameData.LoadRecord = true;
				}
				return true;
			}
			
			
			// Checked every frame, so the menu tracks the record file appearing or disappearing.
			bool recordExist = recordExists ();
			titleData.TitleView.SetRecordExistance (recordExist);
			// Up from 0 wraps to 3. With no record, up from 1 reaches 0, which becomes 3.
			if (GPad.Instance().CheckTrigUp ()) {
				CurrsorIdx--;
				if (CurrsorIdx < 0) {
					CurrsorIdx = 3;
				}
				if (!recordExist && CurrsorIdx == 0) {
					CurrsorIdx = 3;
				}
				titleData.TitleView.SetCursorIndex (CurrsorIdx);
			}
			// Down from 3 wraps to 0, which becomes 1 when no record exists.
			if (GPad.Instance().CheckTrigDown ()) {
				CurrsorIdx++;
				if (CurrsorIdx > 3) {
					CurrsorIdx = 0;
				}
				if (!recordExist && CurrsorIdx == 0) {
					CurrsorIdx = 1;
				}
				titleData.TitleView.SetCursorIndex (CurrsorIdx);
			}
			
			//BGM再生
			MusicPlayer.PlayBGM (MarineBGM.GetBGMPath (-1), 1.0f);
			CoreData.PlayingMusicID = -1;
			return false;
		}
		
		protected override void addRenderRequest ()
		{
			// Both groups draw a sprite mesh with an identity matrix and white color. The second
			// group uses additive blending for TitleAddSpriter.
			Renderer.Instance ().
				AddRenderRequestGroup ("", false, new Vector4 (0, 0, 0, 1), false, false, 
			                       BlendMode.None, Renderer.ShaderID.SpriteColor);
			Renderer.Instance ().
				AddMeshRenderRequest (titleData.TitleSpriter.GetMeshName (),
				                      1.0f, 0.0f, 0.0f, 0.0f,
				                      0.0f, 1.0f, 0.0f, 0.0f,
				                      0.0f, 0.0f, 1.0f, 0.0f,
				                      0.0f, 0.0f, 0.0f, 1.0f,
				                      1.0f, 1.0f, 1.0f, 1.0f);
			Renderer.Instance ().
				AddRenderRequestGroup ("", false, new Vector4 (0, 0, 0, 1), false, false, 
			                       BlendMode.Add, Renderer.ShaderID.SpriteColor);
			Renderer.Instance ().
				AddMeshRenderRequest (titleData.TitleAddSpriter.GetMeshName (),
				                      1.0f, 0.0f, 0.0f, 0.0f,
				                      0.0f, 1.0f, 0.0f, 0.0f,
				                      0.0f, 0.0f, 1.0f, 0.0f,
				                      0.0f, 0.0f, 0.0f, 1.0f,
				                      1.0f, 1.0f, 1.0f, 1.0f);
		}

		/// <summary>
		/// Falls back to language 1 and enter button 0 when Record.txt is missing or its checksum
		/// does not match. DebugRecord.txt is used only if Record.txt also exists, and it skips the
		/// checksum check.
		/// </summary>
		protected void checkSettings (out int language, out int enterButton)
		{
			//設定ファイルが存在しない場合は、英語かつ○ボタン。
			if (!System.IO.File.Exists ("/Documents/Record.txt")) {
				language = 1;
				enterButton = 0;
				return;
			}
			
			int checkSum = 0;
			string totalText = "";
			string filePath = "/Documents/Record.txt";
			bool isRecord = true;
			if (System.IO.File.Exists ("/Documents/DebugRecord.txt")) {
				filePath = "/Documents/DebugRecord.txt";
				isRecord = false;
			}
			using (FileStream fs = System.IO.File.Open (filePath, System.IO.FileMode.Open)) {
				// Record layout: a 4-byte Int32 checksum followed by UTF-16 text, so the text
				// length is the file size minus 4.
				long fileSize = fs.Length - 4;
				
				byte[] checkByte = new byte[4];
				byte[] recordByte = new byte[fileSize];
				if (isRecord) {
					fs.Read (checkByte, 0, 4);
					checkSum = BitConverter.ToInt32 (checkByte, 0);
				}
				
				fs.Read (recordByte, 0, (int)fileSize);
				// Encoding.Unicode decodes UTF-16 little-endian.
				totalText = System.Text.Encoding.Unicode.GetString (recordByte);

			}
			
			// The checksum is the record's stable hash, the one the record writer stores.
			if (isRecord && CoreData.GetRecordCheckSum (totalText) != checkSum) {
				language = 1;
				enterButton = 0;
				return;
			}
		
			//順番に
			//<Language>Index:?
			//<EnterButton>Index:?を探す。
			char[] delimiterChars = {' ', '\n', '\r', '\t', '(', ')', ',', ':', ';'};
			// Example: "<Language>Index:1 <EnterButton>Index:0" splits into [<Language>, Index, 1,
			// <EnterButton>, Index, 0], which gives language 1 and enter button 0.
			string[] allWords = totalText.Split (delimiterChars, StringSplitOptions.RemoveEmptyEntries);
			int iter = 0;
			language = parseLanguage (ref allWords, ref iter);
			enterButton = parseEnterButton (ref allWords, ref iter);
		}
		
		/// <summary>
		/// If the token is not the tag, this returns 0 without advancing, so the next parser looks
		/// at the same token. Otherwise it skips the tag and the word after it, then parses the
		/// value.
		/// </summary>
		private int  parseLanguage (ref string[] texts, ref int index)
		{
			if (texts [index] != "<Language>") {
				return 0;
			}
			index++;
			index++;
			return int.Parse (texts [index++]);
		}
		
		private int parseEnterButton (ref string[] texts, ref int index)
		{
			if (texts [index] != "<EnterButton>") {
				return 0;
			}
			index++;
			index++;
			return int.Parse (texts [index++]);
		}
		/// <summary>
		/// Math.Max keeps the largest rect count seen across calls in gameData.
		/// </summary>
		protected override void updateSpriteCountMax ()
		{
			updateRectCountMaxGame ();
			updateRectCountMaxTitle ();
		}
		
		protected void updateRectCountMaxTitle ()
		{
			gameData.MaxRectTitle = Math.Max (gameData.MaxRectTitle, titleData.TitleSpriter.GetNaxRectCount ());
			gameData.MaxRectTitleAdd = Math.Max (gameData.MaxRectTitleAdd, titleData.TitleAddSpriter.GetNaxRectCount ());
		} 
	}
}
