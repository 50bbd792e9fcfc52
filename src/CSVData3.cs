/// <summary>
/// Names of the NGUI_Text lines that the stages show by name; each value is the line's index.
/// </summary>
public class CSVData3
{
	public enum Conversation
	{
		ST3_0 = 32, ST3_1 = 33, ST3_2 = 34, ST3_3 = 35, ST3_4 = 36, ST3_5 = 37,
		ItemGET = 38, WeightBase = 39, ST3_Trian0 = 40, ST3_Square0 = 41, ST3_Star0 = 42,
		ST3_MapHint = 43, Weight0043 = 44, Weight0144 = 45, Weight0245 = 46, Item3GET = 47,
		ST4_Start0 = 48, ST4_Start1 = 49, ST4_Start2 = 50, ST4_Start3 = 51, ST4_Start4 = 52, ST4_Start5 = 53,
		TutoEnd1 = 54, TutoEnd2 = 55,
		ST4_0056 = 56, ST4_0057 = 57, ST4_0058 = 58, ST4_0059 = 59, Fin = 60,
		ST2_Stage1GiftBoxTap = 109, Pise0044 = 205, TenkeyDifferent = 262, Door = 266,
	}
}
