/*
 * Asks the license service to retrieve licenses for an email address. Initialize saves that
 * address as credentials and sets the success message. ApplyResponse writes the address into the
 * request XML, along with edition ids and a null request type.
 */
using System.Xml.Linq;
using ActivationFramework;
using ActivationFramework.Properties;
using LicenseServices;
using LicenseServices.Incubed;
using LicenseServices.Requests;
using LicenseServices.WebRequests;

namespace ActivationRemote
{
	internal class LicenseRetrievalRequest : ClientOptions
	{
		private string emailAddress;

		private object requestState;

		public LicenseRetrievalRequest(string emailAddress, string productName)
			: base(emailAddress, null, productName)
		{
			this.emailAddress = emailAddress;
		}

		/// <summary>
		/// Only failures flagged RequestCompleted are retried.
		/// </summary>
		protected override bool ShouldRetry(RequestFailedException exception, LicenseServiceProvider provider, ISessionLogger logger)
		{
			return exception.RequestCompleted;
		}

		/// <summary>
		/// Any data the caller supplies is discarded, because the base always receives null.
		/// </summary>
		protected override string ComposeRequest(string request, string data, ISessionLogger logger)
		{
			return base.ComposeRequest(request, null, logger);
		}

		protected override void ApplyResponse(XElement element, ISessionLogger logger)
		{
			XmlRequestHelper.AddRequestType(element, null);
			XmlRequestHelper.AddEditionIds(element);
			XmlRequestHelper.AddEmailAddress(element, emailAddress);
		}

		protected override void Initialize(LicenseServiceProvider provider)
		{
			// Only the email is stored: the second credential argument is null and the flag is
			// false.
			provider.SaveCredentialsToDisk(emailAddress, null, false);
			SuccessMessage = Resources.LicenseRetrieval_Success_Message;
		}
	}
}
