namespace ActivationFramework
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using LicenseServices;
    using LicenseServices.Incubed;

    /// <summary>
    /// A request to the licensing service: its type, its attributes and the product it is for.
    /// </summary>
    public abstract class ClientOptions
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientOptions"/> class.
        /// </summary>
        protected ClientOptions()
        {
            this.RequestGuid = Guid.NewGuid().ToString();
            this.Message = new Dictionary<string, object>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientOptions"/> class.
        /// </summary>
        /// <param name="userId">The user the request is made for, or null.</param>
        /// <param name="productId">The id of the product the request is for, or null.</param>
        /// <param name="productName">The name of the product the request is for.</param>
        protected ClientOptions(string userId, string productId, string productName)
            : this()
        {
            if (userId != null)
                this.Message["user"] = userId;

            this.ProductId = productId;
            this.ProductName = productName;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the type of the request, as the licensing service names it.
        /// </summary>
        public string Type
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Gets the attributes of the request.
        /// </summary>
        public IDictionary Message { get; private set; }

        /// <summary>
        /// Gets or sets the id of the request.
        /// </summary>
        public string RequestGuid { get; protected set; }

        /// <summary>
        /// Gets or sets the id of the product the request is for.
        /// </summary>
        public string ProductId { get; protected set; }

        /// <summary>
        /// Gets or sets the name of the product the request is for.
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Gets or sets the message that tells the request succeeded.
        /// </summary>
        public string SuccessMessage { get; protected set; }

        #endregion

        #region methods

        /// <summary>
        /// Tells whether a failed request is sent again; by default it is not.
        /// </summary>
        /// <param name="exception">The failure.</param>
        /// <param name="provider">The license service provider.</param>
        /// <param name="logger">The session logger.</param>
        /// <returns><c>true</c> to send the request again.</returns>
        protected virtual bool ShouldRetry(RequestFailedException exception, LicenseServiceProvider provider, ISessionLogger logger)
        {
            return false;
        }

        /// <summary>
        /// Builds the request element, lets <see cref="ApplyResponse"/> fill it and returns it as text.
        /// </summary>
        /// <param name="request">The name of the request element.</param>
        /// <param name="data">The content of the element, or null.</param>
        /// <param name="logger">The session logger.</param>
        /// <returns>The request as text.</returns>
        protected virtual string ComposeRequest(string request, string data, ISessionLogger logger)
        {
            XElement element = new XElement(request);

            if (data != null)
                element.Value = data;

            this.ApplyResponse(element, logger);
            return element.ToString();
        }

        /// <summary>
        /// Fills the request element; by default with the attributes of the request.
        /// </summary>
        /// <param name="element">The request element.</param>
        /// <param name="logger">The session logger.</param>
        protected virtual void ApplyResponse(XElement element, ISessionLogger logger)
        {
            foreach (DictionaryEntry entry in this.Message)
            {
                IEnumerable<string> values = entry.Value as IEnumerable<string>;
                element.SetAttributeValue((string)entry.Key, values != null && !(entry.Value is string) ? String.Join(",", values) : entry.Value);
            }
        }

        /// <summary>
        /// Prepares the request with the provider before it is sent; by default a request needs nothing from it.
        /// </summary>
        /// <param name="provider">The license service provider.</param>
        protected virtual void Initialize(LicenseServiceProvider provider)
        {
        }

        #endregion
    }
}
