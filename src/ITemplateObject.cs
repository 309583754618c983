namespace IXRANEX.Managed
{
	/// <summary>
	/// Can be written to and read from a palette template.
	/// </summary>
	public interface ITemplateObject
	{
		void ReadTemplate(System.Xml.XmlReader reader);
		void WriteTemplate(System.Xml.XmlWriter writer);
		bool IsReadAndWrite();
		bool SkipToUpdateSymmetric();
		void BeforeReadTemplate();
		void AfterReadTemplate();
	}
}
