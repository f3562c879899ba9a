/// <summary>
/// Holds the keys for music and sound effects as compile-time string constants, so callers such as
/// StockInfoView pass SoundID.sndSelect to playSound instead of repeating literals.
/// </summary>
public class SoundID {
	/// <summary>
	/// The eleven background entries share one prefix plus a two-digit number from 01 to 11; sndEnd
	/// stands apart from that series.
	/// </summary>
	public const string sndBg1="rich01";
	public const string sndBg2="rich02";
	public const string sndBg3="rich03";
	public const string sndBg4="rich04";
	public const string sndBg5="rich05";
	public const string sndBg6="rich06";
	public const string sndBg7="rich07";
	public const string sndBg8="rich08";
	public const string sndBg9="rich09";
	public const string sndBg10="rich10";
	public const string sndBg11="rich11";
	public const string sndEnd="end";
	
	// NPC
	public const string sndNPCRichS="Effect 00087";
	/// <summary>
	/// For each NPC, the S and L entries map to consecutive effect numbers; the last three NPC
	/// entries have only an S form.
	/// </summary>
	public const string sndNPCRichL="Effect 00088";
	public const string sndNPCLuckS="Effect 00089";
	public const string sndNPCLuckL="Effect 00090";
	public const string sndNPCPoorS="Effect 00091";
	public const string sndNPCPoorL="Effect 00092";
	public const string sndNPCUnLuckS="Effect 00093";
	public const string sndNPCUnLuckL="Effect 00094";
	public const string sndNPCUnAngelS="Effect 00095";
	public const string sndNPCUnDevielS="Effect 00097";
	public const string sndNPCUnLandS="Effect 00096";
	
	public const string sndHospital="Effect 00077";
	public const string sndJail="Effect 00079";
	public const string sndAirplan="Effect 00081";
	public const string sndAlien="Effect 00058";
	
	public const string sndMenuSelect="Effect 00002";
	public const string sndSelect="Effect 00003";
	
	
	public const string sndGift="Effect 00049";
	/// <summary>
	/// Keys come in two forms, an effect number or a plain word. Both are ordinary strings, so
	/// nothing here checks that a key exists.
	/// </summary>
	public const string sndPay="pay";
	public const string sndRollDice="rolldice";
	public const string sndUseCard="usecard";
	public const string sndDestiny="destiny";
	
	public const string sndReadyRichest="Effect 00028";
	public const string sndRichest="Effect 00029";
	public const string sndBankRuptcy="bankruptcy";
	public const string sndGameOver="Effect 00098";
	public const string sndWin="Effect 00062";
	public const string sndDog="Effect 00078";
	public const string sndBomb="Effect 00067";
	public const string sndHammer="hammer";
	public const string sndBuildMan="Effect 00082";
	public const string sndMonster="monster";
	public const string sndCleaner="cleaner";
	public const string sndWind="wind";
	public const string sndFire="Effect 00075";

	public const string sndDestroy="Effect 00100";
	public const string sndMove = "Effect 00001";
	public const string sndDiscard = "Effect 00013";
	public const string sndDestroyCar = "Effect 00080";
}
