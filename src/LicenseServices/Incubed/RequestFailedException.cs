namespace LicenseServices.Incubed
{
    using System;

    /// <summary>
    /// A request to the licensing service failed.
    /// </summary>
    public class RequestFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestFailedException"/> class.
        /// </summary>
        /// <param name="message">What failed.</param>
        /// <param name="requestCompleted">Whether the request reached the service and was answered.</param>
        public RequestFailedException(string message, bool requestCompleted)
            : base(message)
        {
            this.RequestCompleted = requestCompleted;
        }

        /// <summary>
        /// Gets a value indicating whether the request reached the service and was answered.
        /// </summary>
        public bool RequestCompleted { get; private set; }
    }
}
