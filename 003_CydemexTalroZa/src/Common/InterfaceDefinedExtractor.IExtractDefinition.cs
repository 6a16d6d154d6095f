namespace Cydemex.TalroZa.Common
{
	public static partial class InterfaceDefinedExtractor
	{
		/// <summary>
		/// Marks a type whose public properties ToDataTable turns into columns.
		/// </summary>
		public interface IExtractDefinition
		{
		}
	}
}
