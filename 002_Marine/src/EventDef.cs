/*
 * Parses an event script file into named lists of steps. LoadFromFile walks the FileReader entry
 * by entry; each @Name entry starts a new list, and the @Talk, @Message, @Shake, @SE, @BGM and
 * @LastBGM entries that follow append steps to it in file order. Entries starting with // and any
 * unrecognised entries are skipped. The constants are string keys, and none of them is read inside
 * this class.
 */
using System.Collections.Generic;
using System.IO;
using Rat.Fil;
using Sce.PlayStation.Core;
using Rat;
using Rat.Wnd;
using Rat.Mot;
using Rat.Ble;
using Marine;
using Marine.View;
using Marine.Map;

namespace Marine
{
	public class EventStep
	{
		/// <summary>
		/// SType decides which fields matter: Tier, PortraitTexPath and Lines for Talk, Lines for
		/// Message, SEID and Volume for SE, and BGMPath and Volume for BGM.
		/// </summary>
		public StepType SType;
		public int Tier;
		public int SEID;
		public string Lines = "";
		public string PortraitTexPath = "";
		public string BGMPath = "";
		public float Volume = 1.0f;
	}

	public class EventDef
	{
		public Dictionary<string, List<EventStep>> Defs = new Dictionary<string, List<EventStep>>();

		public const string FlagOpening = "FlagOpening";
		public const string FlagEntrance = "FlagEntrance";
		public const string FlagClimax = "FlagClimax";
		public const string FlagCampInst = "FlagCampInst";
		public const string FlagScaleInst = "FlagScaleInst";
		public const string FlagLoadInst = "FlagLoadInst";
		public const string FlagDeathInst = "FlagDeathInst";
		public const string FlagLostInst = "FlagLostInst";
		public const string FlagRewardInst = "FlagRewardInst";
		public const string FlagPlacedInst = "FlagPlacedInst";
		public const string FlagCorpseInst = "FlagCorpseInst";
		public const string FlagAmmoInst = "FlagAmmoInst";
		public const string FlagSneakingInst = "FlagSneakingInst";
		public const string FlagSympathyInst = "FlagSympathyInst";
		public const string FlagE2Inst = "FlagE2Inst";
		public const string FlagE3Inst = "FlagE3Inst";
		public const string FlagE4Inst = "FlagE4Inst";

		public const string EventOpening = "Opening";
		public const string EventEntrance = "Opening2";
		public const string EventClimax = "PreEND";

		public const string EventCave0 = "Cave0";
		public const string EventCave1 = "Cave1";
		public const string EventCave2 = "Cave2";
		public const string EventCave3 = "Cave3";

		public const string EventRuins1 = "Ruins1";
		public const string EventRuins2 = "Ruins2";
		public const string EventRuins3 = "Ruins3";

		public const string EventCity1 = "City1";
		public const string EventCity2 = "City2";
		public const string EventCity3 = "City3";

		public const string EventEnd1 = "TrueEND";
		public const string EventEnd2 = "NormalEND";

		public const string EventCampInst = "Hint-FindHome";
		public const string EventScaleInst = "Hint-GetArmor";
		public const string EventDeathInst = "Hint-Death";
		public const string EventLostInst = "Hint-Lost";
		public const string EventPlacedInst = "Hint-GetWeapon";
		public const string EventAmmoInst = "Hint-GetBullet";
		public const string EventSneakingInst = "SneekingInst";
		public const string EventE3Inst = "SlowlyMove";
		public const string EventE4Inst = "LightOFF";

		public const string EventMapHint = "MapHint";
		public const string EventDiscardHint = "DiscardHint";

		public bool Loaded = false;

		public void LoadFromFile(string filePath)
		{
			// The path is resolved under /Application/Data/.
			string realPath = Path.Combine("/Application/Data/", filePath);

			char[] ReplaceCodes = {'\n', '\r', '\t'};

			FileReader reader = new FileReader(realPath, ReplaceCodes);

			Defs.Clear();
			// Steps that appear before the first @Name go into this list, which is never added to
			// Defs, so they are dropped.
			List<EventStep> currentStep = new List<EventStep>();


			while(reader.Get() != null)
			{
				// A line starting with two slashes is a comment and is skipped.
				if(reader.Get().StartsWith("//", System.StringComparison.Ordinal))
				{
					reader.ReadNext();
					continue;
				}

				else if(reader.Get() == "@Name")
				{
					reader.ReadNext();
					currentStep = new List<EventStep>();
					// Dictionary.Add throws ArgumentException if the same name appears twice in
					// one file.
					Defs.Add(reader.GetAndNext(), currentStep);
				}

				else if(reader.Get() == "@Talk")
				{
					reader.ReadNext();
					EventStep newDef = new EventStep();
					newDef.SType = StepType.Talk;
					// int.Parse throws FormatException when the tier entry is not an integer.
					newDef.Tier = int.Parse(reader.GetAndNext());
					newDef.PortraitTexPath = reader.GetAndNext();

					string lines = "";

					// Gathers text entries up to the next entry starting with @ or the end of the
					// file, skips // entries, and joins the rest with newlines; for example
					// "Hello", "//x", "World", "@Shake" gives "Hello\nWorld".
					while(reader.Get() != null)
					{
						if(reader.Get().Length > 1 && reader.Get().Substring(0, 2) == "//")
						{
							reader.ReadNext();
						}
						else
						{
							if(reader.Get().Substring(0, 1) == "@")
								break;

							if(lines != "")
								lines += "\n";

							lines += reader.GetAndNext();
						}
					}

					newDef.Lines = lines;

					currentStep.Add(newDef);
				}

				else if(reader.Get() == "@Message")
				{
					reader.ReadNext();
					EventStep newDef = new EventStep();
					newDef.SType = StepType.Message;

					string lines = "";

					while(reader.Get() != null)
					{
						if(reader.Get().Length > 1 && reader.Get().Substring(0, 2) == "//")
						{
							reader.ReadNext();
						}
						else
						{
							if(reader.Get().Substring(0, 1) == "@")
								break;

							if(lines != "")
								lines += "\n";

							lines += reader.GetAndNext();
						}
					}

					newDef.Lines = lines;

					currentStep.Add(newDef);
				}

				else if(reader.Get() == "@Shake")
				{
					reader.ReadNext();
					EventStep newDef = new EventStep();
					newDef.SType = StepType.Shake;

					currentStep.Add(newDef);
				}

				else if(reader.Get() == "@SE")
				{
					reader.ReadNext();
					EventStep newDef = new EventStep();
					newDef.SType = StepType.SE;

					// The SE entry reads two values in fixed order: the sound id, then the volume.
					newDef.SEID = int.Parse(reader.GetAndNext());
					newDef.Volume = float.Parse(reader.GetAndNext());

					currentStep.Add(newDef);
				}
				else if(reader.Get() == "@BGM")
				{
					reader.ReadNext();
					EventStep newDef = new EventStep();
					newDef.SType = StepType.BGM;

					newDef.BGMPath = reader.GetAndNext();
					newDef.Volume = float.Parse(reader.GetAndNext());

					currentStep.Add(newDef);
				}
				else if(reader.Get() == "@LastBGM")
				{
					reader.ReadNext();
					EventStep newDef = new EventStep();
					newDef.SType = StepType.LastBGM;

					currentStep.Add(newDef);
				}
				else
				{
					// Unknown entries are consumed one at a time, so parsing continues at the next
					// @ command.
					reader.ReadNext();
				}
			}

			Loaded = true;
		}

	}
}
