namespace Cydemex.TalroZa.Tools.Settings
{
	/// <summary>
	/// Vilket system som är aktivt: produktion eller test.
	/// </summary>
	public enum EnumAktivtSystem
	{
		Produktion,
		Test
	}
}
