//#auto generated file
using System;
using ni;
using ni.exceptions;
using UnityEngine;

/// <summary>
/// Converts between three forms of a fixed set of font style names: plain strings, members of the
/// nested Enum, and entries registered with Core under the shared NAME key. fromString turns a
/// string into an Enum member by comparing it exactly, and case-sensitively, against each known
/// name in turn, and throws IllegalArgumentException when none matches. registerInCore passes the
/// same 96 names, in the order the enum declares them, to Core.registerEnumerationValue, one call
/// per name. Nothing in the code derives one list from another, so a name added to one list must be
/// added to the other two for strings, enum members and registrations to agree.
/// </summary>
public static class DraculaFontStyleEnum {
	/// <summary>
	/// Every registration in registerInCore is filed under this key. The text is FontStyleEnum,
	/// without the Dracula prefix of the class name, so code that refers to this key as text needs
	/// that exact spelling.
	/// </summary>
	public const string NAME = "FontStyleEnum";//#auto
	/// <summary>
	/// Works as a linear chain of if tests in declaration order and returns at the first exact
	/// match, so the cost grows with the name's position: "System" takes one comparison and
	/// "BipsNormalWhite36_UnderlayTurquoise" takes all 96. It does not use Enum.Parse, so a member
	/// added to Enum cannot be reached from a string until an if test for it is added here.
	/// </summary>
	public static Enum fromString(string value){
		// C# string == compares ordinally and case-sensitively, and it returns false rather than
		// throwing when value is null. A null input therefore falls through every test to the
		// throw at the end, and so do "system" or " System" with a leading space.
		if(value == "System") {
			return Enum.System;
		}
		if(value == "SystemDebugYellowFont") {
			return Enum.SystemDebugYellowFont;
		}
		if(value == "ButtonFont") {
			return Enum.ButtonFont;
		}
		if(value == "ComicsText") {
			return Enum.ComicsText;
		}
		if(value == "ComicsTextPharaon") {
			return Enum.ComicsTextPharaon;
		}
		if(value == "ComicsTextArchitect") {
			return Enum.ComicsTextArchitect;
		}
		if(value == "ComicsTextAdvisor") {
			return Enum.ComicsTextAdvisor;
		}
		if(value == "BigFont") {
			return Enum.BigFont;
		}
		if(value == "LevelGuiPopup0") {
			return Enum.LevelGuiPopup0;
		}
		if(value == "LevelGuiPopup1") {
			return Enum.LevelGuiPopup1;
		}
		if(value == "LevelGuiTitle") {
			return Enum.LevelGuiTitle;
		}
		if(value == "GuiNumberTasks") {
			return Enum.GuiNumberTasks;
		}
		// This name sits among the Gui entries rather than with the other Brushtype names, and it
		// is 13th here, in Enum and in registerInCore. Matching is whole-string, so it never
		// returns BrushtypeSemiboldNormalWhite28_UnderlayBlack further down, even though that name
		// is a prefix of this one.
		if(value == "BrushtypeSemiboldNormalWhite28_UnderlayBlackNum") {
			return Enum.BrushtypeSemiboldNormalWhite28_UnderlayBlackNum;
		}
		if(value == "GuiNumberLevel") {
			return Enum.GuiNumberLevel;
		}
		if(value == "GuiResources") {
			return Enum.GuiResources;
		}
		if(value == "GuiResources_2") {
			return Enum.GuiResources_2;
		}
		if(value == "Title_houses") {
			return Enum.Title_houses;
		}
		if(value == "Briefing") {
			return Enum.Briefing;
		}
		if(value == "TextTab") {
			return Enum.TextTab;
		}
		// TextTab_pink and TextTab are separate members matched only in full, so "TextTab_Pink"
		// with a capital P throws rather than returning either one.
		if(value == "TextTab_pink") {
			return Enum.TextTab_pink;
		}
		if(value == "PlayerName") {
			return Enum.PlayerName;
		}
		if(value == "TextDesc") {
			return Enum.TextDesc;
		}
		if(value == "LobbyMode") {
			return Enum.LobbyMode;
		}
		if(value == "TextDesc_extra") {
			return Enum.TextDesc_extra;
		}
		// The lobby names begin with a lower-case letter while LobbyMode begins with a capital.
		// Because == is case-sensitive, "LobbyUserName" throws instead of returning lobbyUserName.
		if(value == "lobbyUserName") {
			return Enum.lobbyUserName;
		}
		if(value == "lobbyBtn_2") {
			return Enum.lobbyBtn_2;
		}
		if(value == "lobbyExit") {
			return Enum.lobbyExit;
		}
		// lobbyBtn is tested after lobbyBtn_2. Since every test is whole-string equality, the
		// order of these two does not matter, and "lobbyBtn_2" never returns lobbyBtn.
		if(value == "lobbyBtn") {
			return Enum.lobbyBtn;
		}
		// Coints and WinPopupCoints are spelled this way in all three lists, so callers must pass
		// that spelling; "Coins" reaches the throw.
		if(value == "Coints") {
			return Enum.Coints;
		}
		if(value == "options_btn") {
			return Enum.options_btn;
		}
		if(value == "options_btn_2") {
			return Enum.options_btn_2;
		}
		if(value == "WinPopupText") {
			return Enum.WinPopupText;
		}
		if(value == "WinPopupCoints") {
			return Enum.WinPopupCoints;
		}
		if(value == "ActionPopupTitle") {
			return Enum.ActionPopupTitle;
		}
		if(value == "ActionPopupBlue") {
			return Enum.ActionPopupBlue;
		}
		if(value == "ActionPopupDescription") {
			return Enum.ActionPopupDescription;
		}
		if(value == "ConfirmationWindowText") {
			return Enum.ConfirmationWindowText;
		}
		if(value == "BrushtypeSemiboldNormalGreen19") {
			return Enum.BrushtypeSemiboldNormalGreen19;
		}
		if(value == "BrushtypeSemiboldNormalGray21_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalGray21_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalYellow21_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalYellow21_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalGreen21_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalGreen21_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldNormalYellow22_Underlay") {
			return Enum.BrushtypeSemiboldNormalYellow22_Underlay;
		}
		if(value == "BrushtypeSemiboldNormalGray25_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalGray25_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalGreen25_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalGreen25_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalTurquoise25") {
			return Enum.BrushtypeSemiboldNormalTurquoise25;
		}
		if(value == "BrushtypeSemiboldNormalBlue25") {
			return Enum.BrushtypeSemiboldNormalBlue25;
		}
		if(value == "BrushtypeSemiboldNormalYellow25_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalYellow25_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalWhite26_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldNormalWhite26_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldNormalYellow26_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalYellow26_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalYellow27_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalYellow27_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldNormalWhite28_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalWhite28_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalYellow28_UnderlayBlue") {
			return Enum.BrushtypeSemiboldNormalYellow28_UnderlayBlue;
		}
		if(value == "BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldNormalWhite29_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldNormalWhite29_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldNormalYellow29") {
			return Enum.BrushtypeSemiboldNormalYellow29;
		}
		if(value == "BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldBlue32") {
			return Enum.BrushtypeSemiboldBlue32;
		}
		if(value == "BrushtypeSemiboldDarkBlue32") {
			return Enum.BrushtypeSemiboldDarkBlue32;
		}
		if(value == "BrushtypeSemiboldNormalPurple32") {
			return Enum.BrushtypeSemiboldNormalPurple32;
		}
		if(value == "BrushtypeSemiboldNormalTurquoise33") {
			return Enum.BrushtypeSemiboldNormalTurquoise33;
		}
		if(value == "BrushtypeSemiboldNormalYellow33_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalYellow33_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldNormalDarkBlue34") {
			return Enum.BrushtypeSemiboldNormalDarkBlue34;
		}
		if(value == "BrushtypeSemiboldNormalWhite36_UnderlayBlack") {
			return Enum.BrushtypeSemiboldNormalWhite36_UnderlayBlack;
		}
		if(value == "BrushtypeSemiboldYellow36_Outline") {
			return Enum.BrushtypeSemiboldYellow36_Outline;
		}
		if(value == "BrushtypeSemiboldNormalDarkBlue36") {
			return Enum.BrushtypeSemiboldNormalDarkBlue36;
		}
		if(value == "BrushtypeSemiboldNormalWhite38_OutlineBlack") {
			return Enum.BrushtypeSemiboldNormalWhite38_OutlineBlack;
		}
		if(value == "BrushtypeSemiboldBlue38") {
			return Enum.BrushtypeSemiboldBlue38;
		}
		if(value == "BrushtypeSemiboldNormalDarkBlue40") {
			return Enum.BrushtypeSemiboldNormalDarkBlue40;
		}
		if(value == "BrushtypeSemiboldNormalPurple40") {
			return Enum.BrushtypeSemiboldNormalPurple40;
		}
		if(value == "BrushtypeSemiboldNormalWhite40_UnderlayBlue") {
			return Enum.BrushtypeSemiboldNormalWhite40_UnderlayBlue;
		}
		if(value == "BrushtypeSemiboldNormalWhite40_UnderlayPurple") {
			return Enum.BrushtypeSemiboldNormalWhite40_UnderlayPurple;
		}
		if(value == "BrushtypeSemiboldNormalDarkBlue44") {
			return Enum.BrushtypeSemiboldNormalDarkBlue44;
		}
		if(value == "BrushtypeSemiboldNormalWhite45_UnderlayBlue") {
			return Enum.BrushtypeSemiboldNormalWhite45_UnderlayBlue;
		}
		if(value == "BrushtypeSemiboldNormalWhite45_UnderlayPurple") {
			return Enum.BrushtypeSemiboldNormalWhite45_UnderlayPurple;
		}
		if(value == "BrushtypeSemiboldNormalWhite48") {
			return Enum.BrushtypeSemiboldNormalWhite48;
		}
		if(value == "BrushtypeSemiboldNormalWhite50_UnderlayBlue") {
			return Enum.BrushtypeSemiboldNormalWhite50_UnderlayBlue;
		}
		if(value == "BrushtypeSemiboldNormalWhite50_UnderlayPurple") {
			return Enum.BrushtypeSemiboldNormalWhite50_UnderlayPurple;
		}
		if(value == "BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue") {
			return Enum.BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue;
		}
		if(value == "BrushtypeSemiboldNormalBlue62") {
			return Enum.BrushtypeSemiboldNormalBlue62;
		}
		// The checks from here on cover the names with Segoeuib and Bips prefixes. The chain has
		// no grouping or early exit by prefix, so these names are reached only after every earlier
		// Brushtype test has failed.
		if(value == "SegoeuibNormalWhite14") {
			return Enum.SegoeuibNormalWhite14;
		}
		if(value == "SegoeuibBoldBlack19") {
			return Enum.SegoeuibBoldBlack19;
		}
		if(value == "SegoeuibNormalFDE449_26") {
			return Enum.SegoeuibNormalFDE449_26;
		}
		if(value == "SegoeuibBoldWhite40_UnderlayTurquoise") {
			return Enum.SegoeuibBoldWhite40_UnderlayTurquoise;
		}
		if(value == "BipsNormalGreen18_UnderlayDarkGreen") {
			return Enum.BipsNormalGreen18_UnderlayDarkGreen;
		}
		if(value == "BipsNormalRed18_UnderlayDarkRed") {
			return Enum.BipsNormalRed18_UnderlayDarkRed;
		}
		if(value == "BipsNormalWhite18_UnderlayBlue") {
			return Enum.BipsNormalWhite18_UnderlayBlue;
		}
		if(value == "BipsNormalRed22_UnderlayDarkRed") {
			return Enum.BipsNormalRed22_UnderlayDarkRed;
		}
		if(value == "BipsNormalWhite22_UnderlayBlue") {
			return Enum.BipsNormalWhite22_UnderlayBlue;
		}
		if(value == "BipsNormalGreen22_UnderlayDarkGreen") {
			return Enum.BipsNormalGreen22_UnderlayDarkGreen;
		}
		if(value == "BipsNormalRed26_UnderlayDarkRed") {
			return Enum.BipsNormalRed26_UnderlayDarkRed;
		}
		if(value == "BipsNormalYellow26_UnderlayBrown") {
			return Enum.BipsNormalYellow26_UnderlayBrown;
		}
		if(value == "BipsNormalLightBlue26_UnderlayBlue") {
			return Enum.BipsNormalLightBlue26_UnderlayBlue;
		}
		// If this last comparison fails, all 96 tests have been made and control goes to the
		// throw.
		if(value == "BipsNormalWhite36_UnderlayTurquoise") {
			return Enum.BipsNormalWhite36_UnderlayTurquoise;
		}
		// Reached for null, for the empty string and for any unlisted string. Concatenating null
		// yields only the prefix "wrong enum value: ", so null and empty inputs produce the same
		// message. For example, fromString("BigFont2") runs all 96 tests and throws "wrong enum
		// value: BigFont2".
		throw new IllegalArgumentException("wrong enum value: " + value);
	}
		/// <summary>
		/// Members take implicit integer values from their order, starting at System = 0 and ending
		/// at BipsNormalWhite36_UnderlayTurquoise = 95. Inserting or reordering a member shifts the
		/// number of every member after it, which changes any value stored or compared as an int.
		/// </summary>
		public enum Enum{//#auto
			/// <summary>
			/// Each member name matches, character for character, the string that fromString maps
			/// to it and the string registerInCore registers. So member.ToString() gives back a
			/// string that fromString accepts and turns into the same member.
			/// </summary>
			System,
			SystemDebugYellowFont,
			ButtonFont,
			ComicsText,
			ComicsTextPharaon,
			ComicsTextArchitect,
			ComicsTextAdvisor,
			BigFont,
			LevelGuiPopup0,
			LevelGuiPopup1,
			LevelGuiTitle,
			GuiNumberTasks,
			/// <summary>
			/// Worked numbering: this member is 13th in the list, so its integer value is 12, and
			/// fromString reaches it on its 13th comparison.
			/// </summary>
			BrushtypeSemiboldNormalWhite28_UnderlayBlackNum,
			GuiNumberLevel,
			GuiResources,
			GuiResources_2,
			Title_houses,
			Briefing,
			TextTab,
			TextTab_pink,
			PlayerName,
			TextDesc,
			LobbyMode,
			TextDesc_extra,
			lobbyUserName,
			lobbyBtn_2,
			lobbyExit,
			lobbyBtn,
			Coints,
			options_btn,
			options_btn_2,
			WinPopupText,
			WinPopupCoints,
			ActionPopupTitle,
			ActionPopupBlue,
			ActionPopupDescription,
			ConfirmationWindowText,
			BrushtypeSemiboldNormalGreen19,
			BrushtypeSemiboldNormalGray21_UnderlayBlack,
			BrushtypeSemiboldNormalYellow21_UnderlayBlack,
			BrushtypeSemiboldNormalGreen21_UnderlayBlack,
			BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue,
			BrushtypeSemiboldNormalYellow22_Underlay,
			BrushtypeSemiboldNormalGray25_UnderlayBlack,
			BrushtypeSemiboldNormalGreen25_UnderlayBlack,
			BrushtypeSemiboldNormalTurquoise25,
			BrushtypeSemiboldNormalBlue25,
			BrushtypeSemiboldNormalYellow25_UnderlayBlack,
			BrushtypeSemiboldNormalWhite26_UnderlayDarkBlue,
			BrushtypeSemiboldNormalYellow26_UnderlayBlack,
			BrushtypeSemiboldNormalYellow27_UnderlayBlack,
			BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue,
			BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue,
			BrushtypeSemiboldNormalWhite28_UnderlayBlack,
			BrushtypeSemiboldNormalYellow28_UnderlayBlue,
			BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue,
			BrushtypeSemiboldNormalWhite29_UnderlayDarkBlue,
			BrushtypeSemiboldNormalYellow29,
			BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue,
			BrushtypeSemiboldBlue32,
			BrushtypeSemiboldDarkBlue32,
			BrushtypeSemiboldNormalPurple32,
			BrushtypeSemiboldNormalTurquoise33,
			BrushtypeSemiboldNormalYellow33_UnderlayBlack,
			BrushtypeSemiboldNormalDarkBlue34,
			BrushtypeSemiboldNormalWhite36_UnderlayBlack,
			BrushtypeSemiboldYellow36_Outline,
			BrushtypeSemiboldNormalDarkBlue36,
			BrushtypeSemiboldNormalWhite38_OutlineBlack,
			BrushtypeSemiboldBlue38,
			BrushtypeSemiboldNormalDarkBlue40,
			BrushtypeSemiboldNormalPurple40,
			BrushtypeSemiboldNormalWhite40_UnderlayBlue,
			BrushtypeSemiboldNormalWhite40_UnderlayPurple,
			BrushtypeSemiboldNormalDarkBlue44,
			BrushtypeSemiboldNormalWhite45_UnderlayBlue,
			BrushtypeSemiboldNormalWhite45_UnderlayPurple,
			BrushtypeSemiboldNormalWhite48,
			BrushtypeSemiboldNormalWhite50_UnderlayBlue,
			BrushtypeSemiboldNormalWhite50_UnderlayPurple,
			BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue,
			BrushtypeSemiboldNormalBlue62,
			SegoeuibNormalWhite14,
			SegoeuibBoldBlack19,
			SegoeuibNormalFDE449_26,
			SegoeuibBoldWhite40_UnderlayTurquoise,
			BipsNormalGreen18_UnderlayDarkGreen,
			BipsNormalRed18_UnderlayDarkRed,
			BipsNormalWhite18_UnderlayBlue,
			BipsNormalRed22_UnderlayDarkRed,
			BipsNormalWhite22_UnderlayBlue,
			BipsNormalGreen22_UnderlayDarkGreen,
			BipsNormalRed26_UnderlayDarkRed,
			BipsNormalYellow26_UnderlayBrown,
			BipsNormalLightBlue26_UnderlayBlue,
			/// <summary>
			/// Last member, value 95. Adding a member after it gives that member value 96 without
			/// shifting any existing number, unlike an insertion earlier in the list.
			/// </summary>
			BipsNormalWhite36_UnderlayTurquoise,
		}		public static void registerInCore(){//#auto
			// Makes one Core.registerEnumerationValue call per name, 96 calls in all, each with
			// NAME as the first argument and the literal member name as the second. It does not
			// read from Enum, so a member missing from this list is not registered even if
			// fromString and the enum both know it. Calling registerInCore twice repeats all 96
			// calls.
			Core.registerEnumerationValue(NAME, "System");
			Core.registerEnumerationValue(NAME, "SystemDebugYellowFont");
			Core.registerEnumerationValue(NAME, "ButtonFont");
			Core.registerEnumerationValue(NAME, "ComicsText");
			Core.registerEnumerationValue(NAME, "ComicsTextPharaon");
			Core.registerEnumerationValue(NAME, "ComicsTextArchitect");
			Core.registerEnumerationValue(NAME, "ComicsTextAdvisor");
			Core.registerEnumerationValue(NAME, "BigFont");
			Core.registerEnumerationValue(NAME, "LevelGuiPopup0");
			Core.registerEnumerationValue(NAME, "LevelGuiPopup1");
			Core.registerEnumerationValue(NAME, "LevelGuiTitle");
			Core.registerEnumerationValue(NAME, "GuiNumberTasks");
			// Registered 13th, matching this name's position in Enum and in fromString. The order
			// of calls follows declaration order from the first call to the last.
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite28_UnderlayBlackNum");
			Core.registerEnumerationValue(NAME, "GuiNumberLevel");
			Core.registerEnumerationValue(NAME, "GuiResources");
			Core.registerEnumerationValue(NAME, "GuiResources_2");
			Core.registerEnumerationValue(NAME, "Title_houses");
			Core.registerEnumerationValue(NAME, "Briefing");
			Core.registerEnumerationValue(NAME, "TextTab");
			Core.registerEnumerationValue(NAME, "TextTab_pink");
			Core.registerEnumerationValue(NAME, "PlayerName");
			Core.registerEnumerationValue(NAME, "TextDesc");
			Core.registerEnumerationValue(NAME, "LobbyMode");
			Core.registerEnumerationValue(NAME, "TextDesc_extra");
			Core.registerEnumerationValue(NAME, "lobbyUserName");
			Core.registerEnumerationValue(NAME, "lobbyBtn_2");
			Core.registerEnumerationValue(NAME, "lobbyExit");
			Core.registerEnumerationValue(NAME, "lobbyBtn");
			Core.registerEnumerationValue(NAME, "Coints");
			Core.registerEnumerationValue(NAME, "options_btn");
			Core.registerEnumerationValue(NAME, "options_btn_2");
			Core.registerEnumerationValue(NAME, "WinPopupText");
			Core.registerEnumerationValue(NAME, "WinPopupCoints");
			Core.registerEnumerationValue(NAME, "ActionPopupTitle");
			Core.registerEnumerationValue(NAME, "ActionPopupBlue");
			Core.registerEnumerationValue(NAME, "ActionPopupDescription");
			Core.registerEnumerationValue(NAME, "ConfirmationWindowText");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGreen19");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGray21_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow21_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGreen21_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow22_Underlay");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGray25_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGreen25_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalTurquoise25");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalBlue25");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow25_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite26_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow26_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow27_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite28_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow28_UnderlayBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite29_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow29");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldBlue32");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldDarkBlue32");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalPurple32");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalTurquoise33");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow33_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue34");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite36_UnderlayBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldYellow36_Outline");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue36");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite38_OutlineBlack");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldBlue38");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue40");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalPurple40");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite40_UnderlayBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite40_UnderlayPurple");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue44");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite45_UnderlayBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite45_UnderlayPurple");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite48");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite50_UnderlayBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite50_UnderlayPurple");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue");
			Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalBlue62");
			Core.registerEnumerationValue(NAME, "SegoeuibNormalWhite14");
			Core.registerEnumerationValue(NAME, "SegoeuibBoldBlack19");
			Core.registerEnumerationValue(NAME, "SegoeuibNormalFDE449_26");
			Core.registerEnumerationValue(NAME, "SegoeuibBoldWhite40_UnderlayTurquoise");
			Core.registerEnumerationValue(NAME, "BipsNormalGreen18_UnderlayDarkGreen");
			Core.registerEnumerationValue(NAME, "BipsNormalRed18_UnderlayDarkRed");
			Core.registerEnumerationValue(NAME, "BipsNormalWhite18_UnderlayBlue");
			Core.registerEnumerationValue(NAME, "BipsNormalRed22_UnderlayDarkRed");
			Core.registerEnumerationValue(NAME, "BipsNormalWhite22_UnderlayBlue");
			Core.registerEnumerationValue(NAME, "BipsNormalGreen22_UnderlayDarkGreen");
			Core.registerEnumerationValue(NAME, "BipsNormalRed26_UnderlayDarkRed");
			Core.registerEnumerationValue(NAME, "BipsNormalYellow26_UnderlayBrown");
			Core.registerEnumerationValue(NAME, "BipsNormalLightBlue26_UnderlayBlue");
			// Last registration. A name added to Enum after BipsNormalWhite36_UnderlayTurquoise
			// also needs a call after this one, plus a matching if test before the throw in
			// fromString.
			Core.registerEnumerationValue(NAME, "BipsNormalWhite36_UnderlayTurquoise");
		}//#auto
}//#auto
