/*
 * Keeps one fixed set of 178 string identifiers in three parallel forms: a nested enum, a
 * string-to-enum parser, and a routine that hands each string to Core under the shared key NAME.
 * Parsing walks the strings from top to bottom with exact, case-sensitive equality, returns the
 * first matching enum member, and throws for anything else, including null. Registration passes
 * only plain strings, so Core receives the names but never the enum type. The three lists run in
 * the same order, so check k in fromString, registration call k and the enum member with
 * underlying value k all carry the same name. Adding, removing or renaming an entry means editing
 * all three lists.
 */
using System;
using ni;
using ni.exceptions;

/// <summary>
/// Static holder, so nothing is instantiated. Callers reach fromString, registerInCore and the
/// nested Enum through the class name, and none of them keeps state between calls.
/// </summary>
public static class DraculaMeshAnimatorsNameEnum {

	/// <summary>
	/// Key under which registerInCore files every name. It differs from the class name, so code
	/// that looks these values up in Core has to use this exact string. fromString does not read
	/// it.
	/// </summary>
	public const string NAME = "MeshAnimatorsNameEnum";

	/// <summary>
	/// The return type resolves to the nested Enum below, not System.Enum, because a nested type is
	/// found before a type brought in by a using directive; the result can be switched on or cast
	/// to int directly. Cost grows with position in the chain: border1, the last name, is compared
	/// against all 177 earlier strings before it matches. Null matches no branch because string ==
	/// treats null as unequal to any literal, so null reaches the throw.
	/// </summary>
	public static Enum fromString (string value) {
		// Each branch is an exact ordinal comparison through string ==, with no trimming or case
		// folding, so "rbg1 " with a trailing space or "RBG1" fails every branch and throws. The
		// first match returns at once, so the later branches never run for an earlier name.
		if (value == "rbg1") {
			return Enum.rbg1;
		}
		if (value == "rbg2") {
			return Enum.rbg2;
		}
		if (value == "rbg3") {
			return Enum.rbg3;
		}
		if (value == "rbgcroll0") {
			return Enum.rbgcroll0;
		}
		if (value == "rbtn0") {
			return Enum.rbtn0;
		}
		if (value == "rbtn1") {
			return Enum.rbtn1;
		}
		if (value == "rbtn2") {
			return Enum.rbtn2;
		}
		if (value == "rcheck1") {
			return Enum.rcheck1;
		}
		if (value == "rdbtnbg0") {
			return Enum.rdbtnbg0;
		}
		if (value == "rdbtnbg1") {
			return Enum.rdbtnbg1;
		}
		if (value == "rdrop1") {
			return Enum.rdrop1;
		}
		if (value == "rscrollbtn0") {
			return Enum.rscrollbtn0;
		}
		if (value == "rscrollbtn1") {
			return Enum.rscrollbtn1;
		}
		if (value == "rscrollbtn2") {
			return Enum.rscrollbtn2;
		}
		// Numbered families such as rsmallbtn0 through rsmallbtn13 are separate literals, not a
		// prefix plus a parsed number. As a result "rsmallbtn14" has no branch and throws, even
		// though it fits the pattern.
		if (value == "rsmallbtn0") {
			return Enum.rsmallbtn0;
		}
		if (value == "rsmallbtn1") {
			return Enum.rsmallbtn1;
		}
		if (value == "rsmallbtn2") {
			return Enum.rsmallbtn2;
		}
		if (value == "rsmallbtn3") {
			return Enum.rsmallbtn3;
		}
		if (value == "rsmallbtn4") {
			return Enum.rsmallbtn4;
		}
		if (value == "rsmallbtn5") {
			return Enum.rsmallbtn5;
		}
		if (value == "rsmallbtn6") {
			return Enum.rsmallbtn6;
		}
		if (value == "rsmallbtn7") {
			return Enum.rsmallbtn7;
		}
		if (value == "rsmallbtn8") {
			return Enum.rsmallbtn8;
		}
		if (value == "rsmallbtn9") {
			return Enum.rsmallbtn9;
		}
		if (value == "rsmallbtn10") {
			return Enum.rsmallbtn10;
		}
		if (value == "rsmallbtn11") {
			return Enum.rsmallbtn11;
		}
		if (value == "rsmallbtn12") {
			return Enum.rsmallbtn12;
		}
		if (value == "rsmallbtn13") {
			return Enum.rsmallbtn13;
		}
		if (value == "rtab0") {
			return Enum.rtab0;
		}
		if (value == "rtab1") {
			return Enum.rtab1;
		}
		// trail is check k = 30, the 31st branch. It lines up with enum value 30 and the 31st
		// registration call, and that index alignment is what the shared ordering of the three
		// lists keeps.
		if (value == "trail") {
			return Enum.trail;
		}
		if (value == "achievementsdecor0") {
			return Enum.achievementsdecor0;
		}
		if (value == "achievementsico0") {
			return Enum.achievementsico0;
		}
		if (value == "achievementsicobg") {
			return Enum.achievementsicobg;
		}
		if (value == "arrowapply") {
			return Enum.arrowapply;
		}
		if (value == "bgtasckline") {
			return Enum.bgtasckline;
		}
		if (value == "btn0") {
			return Enum.btn0;
		}
		if (value == "btn1") {
			return Enum.btn1;
		}
		if (value == "btn2") {
			return Enum.btn2;
		}
		if (value == "btn3") {
			return Enum.btn3;
		}
		if (value == "btn4") {
			return Enum.btn4;
		}
		if (value == "btn5") {
			return Enum.btn5;
		}
		if (value == "btn6") {
			return Enum.btn6;
		}
		if (value == "btn7") {
			return Enum.btn7;
		}
		if (value == "btn8") {
			return Enum.btn8;
		}
		if (value == "btn9") {
			return Enum.btn9;
		}
		// Equality is on the whole string, so "btn1" has already returned two branches earlier and
		// never reaches this branch. Only the exact text "btn10" returns btn10, whose underlying
		// value is 46.
		if (value == "btn10") {
			return Enum.btn10;
		}
		if (value == "btn11") {
			return Enum.btn11;
		}
		if (value == "btnbonusactive") {
			return Enum.btnbonusactive;
		}
		if (value == "btnchangebonus") {
			return Enum.btnchangebonus;
		}
		if (value == "btncraft0") {
			return Enum.btncraft0;
		}
		if (value == "btncraft1") {
			return Enum.btncraft1;
		}
		if (value == "btncraft2") {
			return Enum.btncraft2;
		}
		if (value == "btngsheader0") {
			return Enum.btngsheader0;
		}
		if (value == "btnprofileactive") {
			return Enum.btnprofileactive;
		}
		if (value == "btnprofilenoactive") {
			return Enum.btnprofilenoactive;
		}
		if (value == "btnsmall0") {
			return Enum.btnsmall0;
		}
		if (value == "buildlevelprogress") {
			return Enum.buildlevelprogress;
		}
		if (value == "check0") {
			return Enum.check0;
		}
		if (value == "craftbg0") {
			return Enum.craftbg0;
		}
		if (value == "craftbg1") {
			return Enum.craftbg1;
		}
		if (value == "craftbg2") {
			return Enum.craftbg2;
		}
		if (value == "craftbtn0") {
			return Enum.craftbtn0;
		}
		if (value == "cursor0") {
			return Enum.cursor0;
		}
		if (value == "dpbg0") {
			return Enum.dpbg0;
		}
		if (value == "dpbonusbg0") {
			return Enum.dpbonusbg0;
		}
		if (value == "dpbonusbg1") {
			return Enum.dpbonusbg1;
		}
		if (value == "dpbonusbg2") {
			return Enum.dpbonusbg2;
		}
		if (value == "dpbonusbg3") {
			return Enum.dpbonusbg3;
		}
		if (value == "dpbonusbtn0") {
			return Enum.dpbonusbtn0;
		}
		if (value == "dpbonusbtn1") {
			return Enum.dpbonusbtn1;
		}
		if (value == "dpbonusprogress0") {
			return Enum.dpbonusprogress0;
		}
		if (value == "dpbonusprogress1") {
			return Enum.dpbonusprogress1;
		}
		if (value == "dpbonustimerbg") {
			return Enum.dpbonustimerbg;
		}
		if (value == "field0") {
			return Enum.field0;
		}
		if (value == "frozenhelp") {
			return Enum.frozenhelp;
		}
		if (value == "gsheaderbg0") {
			return Enum.gsheaderbg0;
		}
		if (value == "gsheaderbg1") {
			return Enum.gsheaderbg1;
		}
		if (value == "gsheaderbg2") {
			return Enum.gsheaderbg2;
		}
		if (value == "horscroll0") {
			return Enum.horscroll0;
		}
		if (value == "housebuildready") {
			return Enum.housebuildready;
		}
		if (value == "houseupgradeready") {
			return Enum.houseupgradeready;
		}
		if (value == "icohelp0") {
			return Enum.icohelp0;
		}
		if (value == "icohelp1") {
			return Enum.icohelp1;
		}
		if (value == "inputfield0") {
			return Enum.inputfield0;
		}
		if (value == "messagebarbg0") {
			return Enum.messagebarbg0;
		}
		if (value == "messagebarbg1") {
			return Enum.messagebarbg1;
		}
		if (value == "messagebarbg2") {
			return Enum.messagebarbg2;
		}
		if (value == "paticle0") {
			return Enum.paticle0;
		}
		if (value == "pausequestiondecor0") {
			return Enum.pausequestiondecor0;
		}
		if (value == "questitmbg") {
			return Enum.questitmbg;
		}
		if (value == "questready") {
			return Enum.questready;
		}
		if (value == "selectarea") {
			return Enum.selectarea;
		}
		// No other entry has an upper-case letter. Only "selectareaSmall" with a capital S returns
		// this member (value 93), and "selectareasmall" matches nothing and throws.
		if (value == "selectareaSmall") {
			return Enum.selectareaSmall;
		}
		if (value == "star0") {
			return Enum.star0;
		}
		if (value == "tasklinecomplete") {
			return Enum.tasklinecomplete;
		}
		if (value == "vertscroll0") {
			return Enum.vertscroll0;
		}
		if (value == "wrongpoint") {
			return Enum.wrongpoint;
		}
		if (value == "zombiinbase") {
			return Enum.zombiinbase;
		}
		// The achico run holds 37 literals, achico0 through achico36, which occupy enum values 99
		// to 135. A lookup of "achico36" makes 135 failed comparisons and matches on the 136th.
		if (value == "achico0") {
			return Enum.achico0;
		}
		if (value == "achico1") {
			return Enum.achico1;
		}
		if (value == "achico2") {
			return Enum.achico2;
		}
		if (value == "achico3") {
			return Enum.achico3;
		}
		if (value == "achico4") {
			return Enum.achico4;
		}
		if (value == "achico5") {
			return Enum.achico5;
		}
		if (value == "achico6") {
			return Enum.achico6;
		}
		if (value == "achico7") {
			return Enum.achico7;
		}
		if (value == "achico8") {
			return Enum.achico8;
		}
		if (value == "achico9") {
			return Enum.achico9;
		}
		if (value == "achico10") {
			return Enum.achico10;
		}
		if (value == "achico11") {
			return Enum.achico11;
		}
		if (value == "achico12") {
			return Enum.achico12;
		}
		if (value == "achico13") {
			return Enum.achico13;
		}
		if (value == "achico14") {
			return Enum.achico14;
		}
		if (value == "achico15") {
			return Enum.achico15;
		}
		if (value == "achico16") {
			return Enum.achico16;
		}
		if (value == "achico17") {
			return Enum.achico17;
		}
		if (value == "achico18") {
			return Enum.achico18;
		}
		if (value == "achico19") {
			return Enum.achico19;
		}
		if (value == "achico20") {
			return Enum.achico20;
		}
		if (value == "achico21") {
			return Enum.achico21;
		}
		if (value == "achico22") {
			return Enum.achico22;
		}
		if (value == "achico23") {
			return Enum.achico23;
		}
		if (value == "achico24") {
			return Enum.achico24;
		}
		if (value == "achico25") {
			return Enum.achico25;
		}
		if (value == "achico26") {
			return Enum.achico26;
		}
		if (value == "achico27") {
			return Enum.achico27;
		}
		if (value == "achico28") {
			return Enum.achico28;
		}
		if (value == "achico29") {
			return Enum.achico29;
		}
		if (value == "achico30") {
			return Enum.achico30;
		}
		if (value == "achico31") {
			return Enum.achico31;
		}
		if (value == "achico32") {
			return Enum.achico32;
		}
		if (value == "achico33") {
			return Enum.achico33;
		}
		if (value == "achico34") {
			return Enum.achico34;
		}
		if (value == "achico35") {
			return Enum.achico35;
		}
		if (value == "achico36") {
			return Enum.achico36;
		}
		// The eleven-entry block from icobonusbag to icobonusworkerplus maps to enum values 136 to
		// 146.
		if (value == "icobonusbag") {
			return Enum.icobonusbag;
		}
		if (value == "icobonusfastrun") {
			return Enum.icobonusfastrun;
		}
		if (value == "icobonusfastwork") {
			return Enum.icobonusfastwork;
		}
		if (value == "icobonushouse") {
			return Enum.icobonushouse;
		}
		if (value == "icobonusrun") {
			return Enum.icobonusrun;
		}
		if (value == "icobonusstone") {
			return Enum.icobonusstone;
		}
		if (value == "icobonustornado") {
			return Enum.icobonustornado;
		}
		if (value == "icobonusupgrade") {
			return Enum.icobonusupgrade;
		}
		if (value == "icobonuswood") {
			return Enum.icobonuswood;
		}
		if (value == "icobonuswork") {
			return Enum.icobonuswork;
		}
		if (value == "icobonusworkerplus") {
			return Enum.icobonusworkerplus;
		}
		if (value == "profilenamefield") {
			return Enum.profilenamefield;
		}
		// windowbg0 through windowbg6 map to enum values 148 to 154. A later digit such as
		// "windowbg7" has no branch and throws.
		if (value == "windowbg0") {
			return Enum.windowbg0;
		}
		if (value == "windowbg1") {
			return Enum.windowbg1;
		}
		if (value == "windowbg2") {
			return Enum.windowbg2;
		}
		if (value == "windowbg3") {
			return Enum.windowbg3;
		}
		if (value == "windowbg4") {
			return Enum.windowbg4;
		}
		if (value == "windowbg5") {
			return Enum.windowbg5;
		}
		if (value == "windowbg6") {
			return Enum.windowbg6;
		}
		if (value == "btngamemap1") {
			return Enum.btngamemap1;
		}
		if (value == "btngamemap2") {
			return Enum.btngamemap2;
		}
		if (value == "comicsbgborder") {
			return Enum.comicsbgborder;
		}
		if (value == "comicsbtn1") {
			return Enum.comicsbtn1;
		}
		if (value == "comicsbtn2") {
			return Enum.comicsbtn2;
		}
		if (value == "defiicons") {
			return Enum.defiicons;
		}
		if (value == "gamemapdownpn0") {
			return Enum.gamemapdownpn0;
		}
		if (value == "levelmap0") {
			return Enum.levelmap0;
		}
		if (value == "lobbybtnsmall0") {
			return Enum.lobbybtnsmall0;
		}
		if (value == "lobbybtnsmall1") {
			return Enum.lobbybtnsmall1;
		}
		if (value == "lobbybtnsmallbg") {
			return Enum.lobbybtnsmallbg;
		}
		if (value == "mapbonusbg") {
			return Enum.mapbonusbg;
		}
		if (value == "mapico0") {
			return Enum.mapico0;
		}
		if (value == "mapico1") {
			return Enum.mapico1;
		}
		if (value == "mapico2") {
			return Enum.mapico2;
		}
		if (value == "mapicostar") {
			return Enum.mapicostar;
		}
		// mirrorpart0 through mirrorpart4 map to enum values 171 to 175.
		if (value == "mirrorpart0") {
			return Enum.mirrorpart0;
		}
		if (value == "mirrorpart1") {
			return Enum.mirrorpart1;
		}
		if (value == "mirrorpart2") {
			return Enum.mirrorpart2;
		}
		if (value == "mirrorpart3") {
			return Enum.mirrorpart3;
		}
		if (value == "mirrorpart4") {
			return Enum.mirrorpart4;
		}
		if (value == "tutorialarrow") {
			return Enum.tutorialarrow;
		}
		// Last branch: border1 has value 177, the highest in the enum. Appending a new name after
		// it here, after border1 in the enum and after the last registration call keeps every
		// existing value from 0 to 177 unchanged. Inserting a name earlier shifts every later
		// value up by one.
		if (value == "border1") {
			return Enum.border1;
		}

		// Reached only when none of the 178 branches matched. The message joins the input
		// directly, and string concatenation treats null as no text, so a null input yields a
		// message that ends right after the colon and space.
		throw new IllegalArgumentException("wrong enum value: " + value);
	}

	/// <summary>
	/// Hands each name to Core.registerEnumerationValue under the key NAME, with one call per enum
	/// member in the enum's declaration order. The method keeps no record of having run, so a
	/// second call repeats all 178 calls with identical arguments. Any handling of repeats depends
	/// on Core.
	/// </summary>
	public static void registerInCore() {
		// Registration call k carries the same text as branch k in fromString and member k in
		// Enum. For example, the 100th call, achico0, lines up with enum value 99 and with the
		// fromString branch that returns it.
		Core.registerEnumerationValue(NAME, "rbg1");
		Core.registerEnumerationValue(NAME, "rbg2");
		Core.registerEnumerationValue(NAME, "rbg3");
		Core.registerEnumerationValue(NAME, "rbgcroll0");
		Core.registerEnumerationValue(NAME, "rbtn0");
		Core.registerEnumerationValue(NAME, "rbtn1");
		Core.registerEnumerationValue(NAME, "rbtn2");
		Core.registerEnumerationValue(NAME, "rcheck1");
		Core.registerEnumerationValue(NAME, "rdbtnbg0");
		Core.registerEnumerationValue(NAME, "rdbtnbg1");
		Core.registerEnumerationValue(NAME, "rdrop1");
		Core.registerEnumerationValue(NAME, "rscrollbtn0");
		Core.registerEnumerationValue(NAME, "rscrollbtn1");
		Core.registerEnumerationValue(NAME, "rscrollbtn2");
		Core.registerEnumerationValue(NAME, "rsmallbtn0");
		Core.registerEnumerationValue(NAME, "rsmallbtn1");
		Core.registerEnumerationValue(NAME, "rsmallbtn2");
		Core.registerEnumerationValue(NAME, "rsmallbtn3");
		Core.registerEnumerationValue(NAME, "rsmallbtn4");
		Core.registerEnumerationValue(NAME, "rsmallbtn5");
		Core.registerEnumerationValue(NAME, "rsmallbtn6");
		Core.registerEnumerationValue(NAME, "rsmallbtn7");
		Core.registerEnumerationValue(NAME, "rsmallbtn8");
		Core.registerEnumerationValue(NAME, "rsmallbtn9");
		Core.registerEnumerationValue(NAME, "rsmallbtn10");
		Core.registerEnumerationValue(NAME, "rsmallbtn11");
		Core.registerEnumerationValue(NAME, "rsmallbtn12");
		Core.registerEnumerationValue(NAME, "rsmallbtn13");
		Core.registerEnumerationValue(NAME, "rtab0");
		Core.registerEnumerationValue(NAME, "rtab1");
		Core.registerEnumerationValue(NAME, "trail");
		// From here through zombiinbase the names follow the same order as the fromString branches
		// starting at achievementsdecor0, enum values 31 to 98.
		Core.registerEnumerationValue(NAME, "achievementsdecor0");
		Core.registerEnumerationValue(NAME, "achievementsico0");
		Core.registerEnumerationValue(NAME, "achievementsicobg");
		Core.registerEnumerationValue(NAME, "arrowapply");
		Core.registerEnumerationValue(NAME, "bgtasckline");
		Core.registerEnumerationValue(NAME, "btn0");
		Core.registerEnumerationValue(NAME, "btn1");
		Core.registerEnumerationValue(NAME, "btn2");
		Core.registerEnumerationValue(NAME, "btn3");
		Core.registerEnumerationValue(NAME, "btn4");
		Core.registerEnumerationValue(NAME, "btn5");
		Core.registerEnumerationValue(NAME, "btn6");
		Core.registerEnumerationValue(NAME, "btn7");
		Core.registerEnumerationValue(NAME, "btn8");
		Core.registerEnumerationValue(NAME, "btn9");
		Core.registerEnumerationValue(NAME, "btn10");
		Core.registerEnumerationValue(NAME, "btn11");
		Core.registerEnumerationValue(NAME, "btnbonusactive");
		Core.registerEnumerationValue(NAME, "btnchangebonus");
		Core.registerEnumerationValue(NAME, "btncraft0");
		Core.registerEnumerationValue(NAME, "btncraft1");
		Core.registerEnumerationValue(NAME, "btncraft2");
		Core.registerEnumerationValue(NAME, "btngsheader0");
		Core.registerEnumerationValue(NAME, "btnprofileactive");
		Core.registerEnumerationValue(NAME, "btnprofilenoactive");
		Core.registerEnumerationValue(NAME, "btnsmall0");
		Core.registerEnumerationValue(NAME, "buildlevelprogress");
		Core.registerEnumerationValue(NAME, "check0");
		Core.registerEnumerationValue(NAME, "craftbg0");
		Core.registerEnumerationValue(NAME, "craftbg1");
		Core.registerEnumerationValue(NAME, "craftbg2");
		Core.registerEnumerationValue(NAME, "craftbtn0");
		Core.registerEnumerationValue(NAME, "cursor0");
		Core.registerEnumerationValue(NAME, "dpbg0");
		Core.registerEnumerationValue(NAME, "dpbonusbg0");
		Core.registerEnumerationValue(NAME, "dpbonusbg1");
		Core.registerEnumerationValue(NAME, "dpbonusbg2");
		Core.registerEnumerationValue(NAME, "dpbonusbg3");
		Core.registerEnumerationValue(NAME, "dpbonusbtn0");
		Core.registerEnumerationValue(NAME, "dpbonusbtn1");
		Core.registerEnumerationValue(NAME, "dpbonusprogress0");
		Core.registerEnumerationValue(NAME, "dpbonusprogress1");
		Core.registerEnumerationValue(NAME, "dpbonustimerbg");
		Core.registerEnumerationValue(NAME, "field0");
		Core.registerEnumerationValue(NAME, "frozenhelp");
		Core.registerEnumerationValue(NAME, "gsheaderbg0");
		Core.registerEnumerationValue(NAME, "gsheaderbg1");
		Core.registerEnumerationValue(NAME, "gsheaderbg2");
		Core.registerEnumerationValue(NAME, "horscroll0");
		Core.registerEnumerationValue(NAME, "housebuildready");
		Core.registerEnumerationValue(NAME, "houseupgradeready");
		Core.registerEnumerationValue(NAME, "icohelp0");
		Core.registerEnumerationValue(NAME, "icohelp1");
		Core.registerEnumerationValue(NAME, "inputfield0");
		Core.registerEnumerationValue(NAME, "messagebarbg0");
		Core.registerEnumerationValue(NAME, "messagebarbg1");
		Core.registerEnumerationValue(NAME, "messagebarbg2");
		Core.registerEnumerationValue(NAME, "paticle0");
		Core.registerEnumerationValue(NAME, "pausequestiondecor0");
		Core.registerEnumerationValue(NAME, "questitmbg");
		Core.registerEnumerationValue(NAME, "questready");
		Core.registerEnumerationValue(NAME, "selectarea");
		// The text must stay character for character equal to the fromString literal, including
		// the upper-case S, so the same string is accepted by both paths.
		Core.registerEnumerationValue(NAME, "selectareaSmall");
		Core.registerEnumerationValue(NAME, "star0");
		Core.registerEnumerationValue(NAME, "tasklinecomplete");
		Core.registerEnumerationValue(NAME, "vertscroll0");
		Core.registerEnumerationValue(NAME, "wrongpoint");
		Core.registerEnumerationValue(NAME, "zombiinbase");
		// Start of the 37 achico registrations, values 99 to 135. Their count and order here must
		// match both the fromString branches and the enum block.
		Core.registerEnumerationValue(NAME, "achico0");
		Core.registerEnumerationValue(NAME, "achico1");
		Core.registerEnumerationValue(NAME, "achico2");
		Core.registerEnumerationValue(NAME, "achico3");
		Core.registerEnumerationValue(NAME, "achico4");
		Core.registerEnumerationValue(NAME, "achico5");
		Core.registerEnumerationValue(NAME, "achico6");
		Core.registerEnumerationValue(NAME, "achico7");
		Core.registerEnumerationValue(NAME, "achico8");
		Core.registerEnumerationValue(NAME, "achico9");
		Core.registerEnumerationValue(NAME, "achico10");
		Core.registerEnumerationValue(NAME, "achico11");
		Core.registerEnumerationValue(NAME, "achico12");
		Core.registerEnumerationValue(NAME, "achico13");
		Core.registerEnumerationValue(NAME, "achico14");
		Core.registerEnumerationValue(NAME, "achico15");
		Core.registerEnumerationValue(NAME, "achico16");
		Core.registerEnumerationValue(NAME, "achico17");
		Core.registerEnumerationValue(NAME, "achico18");
		Core.registerEnumerationValue(NAME, "achico19");
		Core.registerEnumerationValue(NAME, "achico20");
		Core.registerEnumerationValue(NAME, "achico21");
		Core.registerEnumerationValue(NAME, "achico22");
		Core.registerEnumerationValue(NAME, "achico23");
		Core.registerEnumerationValue(NAME, "achico24");
		Core.registerEnumerationValue(NAME, "achico25");
		Core.registerEnumerationValue(NAME, "achico26");
		Core.registerEnumerationValue(NAME, "achico27");
		Core.registerEnumerationValue(NAME, "achico28");
		Core.registerEnumerationValue(NAME, "achico29");
		Core.registerEnumerationValue(NAME, "achico30");
		Core.registerEnumerationValue(NAME, "achico31");
		Core.registerEnumerationValue(NAME, "achico32");
		Core.registerEnumerationValue(NAME, "achico33");
		Core.registerEnumerationValue(NAME, "achico34");
		Core.registerEnumerationValue(NAME, "achico35");
		Core.registerEnumerationValue(NAME, "achico36");
		Core.registerEnumerationValue(NAME, "icobonusbag");
		Core.registerEnumerationValue(NAME, "icobonusfastrun");
		Core.registerEnumerationValue(NAME, "icobonusfastwork");
		Core.registerEnumerationValue(NAME, "icobonushouse");
		Core.registerEnumerationValue(NAME, "icobonusrun");
		Core.registerEnumerationValue(NAME, "icobonusstone");
		Core.registerEnumerationValue(NAME, "icobonustornado");
		Core.registerEnumerationValue(NAME, "icobonusupgrade");
		Core.registerEnumerationValue(NAME, "icobonuswood");
		Core.registerEnumerationValue(NAME, "icobonuswork");
		Core.registerEnumerationValue(NAME, "icobonusworkerplus");
		Core.registerEnumerationValue(NAME, "profilenamefield");
		// The windowbg registrations, values 148 to 154, follow profilenamefield at 147, in the
		// same order as the parser.
		Core.registerEnumerationValue(NAME, "windowbg0");
		Core.registerEnumerationValue(NAME, "windowbg1");
		Core.registerEnumerationValue(NAME, "windowbg2");
		Core.registerEnumerationValue(NAME, "windowbg3");
		Core.registerEnumerationValue(NAME, "windowbg4");
		Core.registerEnumerationValue(NAME, "windowbg5");
		Core.registerEnumerationValue(NAME, "windowbg6");
		Core.registerEnumerationValue(NAME, "btngamemap1");
		Core.registerEnumerationValue(NAME, "btngamemap2");
		Core.registerEnumerationValue(NAME, "comicsbgborder");
		Core.registerEnumerationValue(NAME, "comicsbtn1");
		Core.registerEnumerationValue(NAME, "comicsbtn2");
		Core.registerEnumerationValue(NAME, "defiicons");
		Core.registerEnumerationValue(NAME, "gamemapdownpn0");
		Core.registerEnumerationValue(NAME, "levelmap0");
		Core.registerEnumerationValue(NAME, "lobbybtnsmall0");
		Core.registerEnumerationValue(NAME, "lobbybtnsmall1");
		Core.registerEnumerationValue(NAME, "lobbybtnsmallbg");
		Core.registerEnumerationValue(NAME, "mapbonusbg");
		Core.registerEnumerationValue(NAME, "mapico0");
		Core.registerEnumerationValue(NAME, "mapico1");
		Core.registerEnumerationValue(NAME, "mapico2");
		Core.registerEnumerationValue(NAME, "mapicostar");
		Core.registerEnumerationValue(NAME, "mirrorpart0");
		Core.registerEnumerationValue(NAME, "mirrorpart1");
		Core.registerEnumerationValue(NAME, "mirrorpart2");
		Core.registerEnumerationValue(NAME, "mirrorpart3");
		Core.registerEnumerationValue(NAME, "mirrorpart4");
		Core.registerEnumerationValue(NAME, "tutorialarrow");
		// Last registration, matching the final fromString branch and the final enum member, so
		// all three lists close on the same name.
		Core.registerEnumerationValue(NAME, "border1");
	}

/// <summary>
/// Nested inside the static class, so its full name is DraculaMeshAnimatorsNameEnum.Enum. With no
/// explicit numbers, the members take int values from 0 upward in declaration order: rbg1 is 0,
/// rsmallbtn0 is 14, achico0 is 99 and border1 is 177. ToString on a member yields its identifier,
/// which is exactly the text fromString accepts, so passing value.ToString() back to fromString
/// returns the same member.
/// </summary>
public enum Enum {
		/// <summary>
		/// First member, value 0, which is also the default of an unassigned Enum field or array
		/// element. A variable that was never set therefore reads as rbg1, not as an absent value.
		/// </summary>
		rbg1,
		rbg2,
		rbg3,
		rbgcroll0,
		rbtn0,
		rbtn1,
		rbtn2,
		rcheck1,
		rdbtnbg0,
		rdbtnbg1,
		rdrop1,
		rscrollbtn0,
		rscrollbtn1,
		rscrollbtn2,
		/// <summary>
		/// rsmallbtn0 is value 14, and the run continues to rsmallbtn13 at 27. Reordering members
		/// in this block renumbers every member after it.
		/// </summary>
		rsmallbtn0,
		rsmallbtn1,
		rsmallbtn2,
		rsmallbtn3,
		rsmallbtn4,
		rsmallbtn5,
		rsmallbtn6,
		rsmallbtn7,
		rsmallbtn8,
		rsmallbtn9,
		rsmallbtn10,
		rsmallbtn11,
		rsmallbtn12,
		rsmallbtn13,
		rtab0,
		rtab1,
		trail,
		achievementsdecor0,
		achievementsico0,
		achievementsicobg,
		arrowapply,
		bgtasckline,
		/// <summary>
		/// btn0 is value 36, and the run continues through btn11 at 47. btn1 (37) and btn10 (46)
		/// are distinct members even though one name is a prefix of the other.
		/// </summary>
		btn0,
		btn1,
		btn2,
		btn3,
		btn4,
		btn5,
		btn6,
		btn7,
		btn8,
		btn9,
		btn10,
		btn11,
		btnbonusactive,
		btnchangebonus,
		btncraft0,
		btncraft1,
		btncraft2,
		btngsheader0,
		btnprofileactive,
		btnprofilenoactive,
		btnsmall0,
		buildlevelprogress,
		check0,
		craftbg0,
		craftbg1,
		craftbg2,
		craftbtn0,
		cursor0,
		dpbg0,
		dpbonusbg0,
		dpbonusbg1,
		dpbonusbg2,
		dpbonusbg3,
		dpbonusbtn0,
		dpbonusbtn1,
		dpbonusprogress0,
		dpbonusprogress1,
		dpbonustimerbg,
		field0,
		frozenhelp,
		gsheaderbg0,
		gsheaderbg1,
		gsheaderbg2,
		horscroll0,
		housebuildready,
		houseupgradeready,
		icohelp0,
		icohelp1,
		inputfield0,
		messagebarbg0,
		messagebarbg1,
		messagebarbg2,
		paticle0,
		pausequestiondecor0,
		questitmbg,
		questready,
		selectarea,
		selectareaSmall,
		star0,
		tasklinecomplete,
		vertscroll0,
		wrongpoint,
		zombiinbase,
		/// <summary>
		/// achico0 is value 99, the 100th member, and each following achico number adds one up to
		/// achico36 at 135.
		/// </summary>
		achico0,
		achico1,
		achico2,
		achico3,
		achico4,
		achico5,
		achico6,
		achico7,
		achico8,
		achico9,
		achico10,
		achico11,
		achico12,
		achico13,
		achico14,
		achico15,
		achico16,
		achico17,
		achico18,
		achico19,
		achico20,
		achico21,
		achico22,
		achico23,
		achico24,
		achico25,
		achico26,
		achico27,
		achico28,
		achico29,
		achico30,
		achico31,
		achico32,
		achico33,
		achico34,
		achico35,
		achico36,
		/// <summary>
		/// icobonusbag is value 136, the first member after the achico block closes at 135.
		/// </summary>
		icobonusbag,
		icobonusfastrun,
		icobonusfastwork,
		icobonushouse,
		icobonusrun,
		icobonusstone,
		icobonustornado,
		icobonusupgrade,
		icobonuswood,
		icobonuswork,
		icobonusworkerplus,
		profilenamefield,
		/// <summary>
		/// windowbg0 is value 148. It comes right after profilenamefield at 147, so this block ends
		/// at windowbg6 with 154.
		/// </summary>
		windowbg0,
		windowbg1,
		windowbg2,
		windowbg3,
		windowbg4,
		windowbg5,
		windowbg6,
		btngamemap1,
		btngamemap2,
		comicsbgborder,
		comicsbtn1,
		comicsbtn2,
		defiicons,
		gamemapdownpn0,
		levelmap0,
		lobbybtnsmall0,
		lobbybtnsmall1,
		lobbybtnsmallbg,
		mapbonusbg,
		/// <summary>
		/// mapico0 is value 167. mapicostar, at 170, falls between mapico2 and mirrorpart0, the
		/// same position it takes in the parser and in the registration list.
		/// </summary>
		mapico0,
		mapico1,
		mapico2,
		mapicostar,
		mirrorpart0,
		mirrorpart1,
		mirrorpart2,
		mirrorpart3,
		mirrorpart4,
		tutorialarrow,
		/// <summary>
		/// border1 is the last member at value 177, and C# allows the trailing comma. Casting an
		/// int outside 0 to 177 to Enum still compiles but names no member. ToString then gives
		/// digits, and fromString rejects those with its exception.
		/// </summary>
		border1,
	}

}
