/*
 * Declares a sealed Windows Runtime class that adds nothing to CertificateBase except a public
 * parameterless constructor. It is marked agile and activatable, and can be used from both
 * threading models.
 */
namespace EASendMail
{
	[global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
	[global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
	[global::Windows.Foundation.Metadata.VersionAttribute(117964807u)]
	[global::Windows.Foundation.Metadata.ActivatableAttribute(117964807u)]
	public sealed class ActivatableClass : global::EASendMail.CertificateBase
	{
		public ActivatableClass()
		{
		}
	}
}
