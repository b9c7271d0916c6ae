/*
 * Builds a single-user license retrieval request. ComposeRequest drops the data argument, and
 * ApplyResponse tags the XML element with the SingleUserLicenseRetrieval type and the userIds
 * list.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ActivationFramework;
using LicenseServices;
using LicenseServices.Requests;
using LicenseServices.WebRequests;

namespace UserLicensing
{
	internal class UserLicenseRequest : ClientOptions
	{
		private object userName;

		private List<string> userIds;

		protected override string ComposeRequest(string request, string data, ISessionLogger logger)
		{
			return base.ComposeRequest(request, null, logger);
		}

		protected override void ApplyResponse(XElement element, ISessionLogger logger)
		{
			XmlRequestHelper.AddRequestType(element, ReqTypeConst.SingleUserLicenseRetrieval);
			XmlRequestHelper.AddUserIds(element, userIds);
		}
	}
}
