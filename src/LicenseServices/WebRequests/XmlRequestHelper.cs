namespace LicenseServices.WebRequests
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Writes the parts of a web request element.
    /// </summary>
    public static class XmlRequestHelper
    {
        /// <summary>
        /// Sets the request's type; null leaves it out.
        /// </summary>
        /// <param name="element">The request element.</param>
        /// <param name="requestType">The type.</param>
        public static void AddRequestType(XElement element, string requestType)
        {
            element.SetAttributeValue("type", requestType);
        }

        /// <summary>
        /// Adds the ids of the products this host knows.
        /// </summary>
        /// <param name="element">The request element.</param>
        public static void AddEditionIds(XElement element)
        {
            XElement editions = new XElement("EditionIds");

            foreach (Product product in LicenseManager.ProductManager.Products)
                editions.Add(new XElement("EditionId", product.Uuid));

            element.Add(editions);
        }

        /// <summary>
        /// Adds the user's e-mail address.
        /// </summary>
        /// <param name="element">The request element.</param>
        /// <param name="emailAddress">The e-mail address.</param>
        public static void AddEmailAddress(XElement element, string emailAddress)
        {
            element.Add(new XElement("EmailAddress", emailAddress));
        }

        /// <summary>
        /// Adds the ids of users.
        /// </summary>
        /// <param name="element">The request element.</param>
        /// <param name="userIds">The user ids.</param>
        public static void AddUserIds(XElement element, List<string> userIds)
        {
            XElement users = new XElement("UserIds");

            if (userIds != null)
                userIds.ForEach(id => users.Add(new XElement("UserId", id)));

            element.Add(users);
        }
    }
}
