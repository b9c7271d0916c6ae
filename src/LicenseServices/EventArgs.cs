using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace LicenseServices
{
    /// <summary>
    /// TermsOfServiceChangedEventArgs class.  Contains the event args when the Terms of Service is changed on the server.
    /// </summary>
    public class TermsOfServiceChangedEventArgs : EventArgs
    {
        private bool newTermsOfService;
        private string newTermsOfServiceText;

        /// <summary>
        /// Construct method used internally.
        /// </summary>
        /// <param name="newTermsOfService">true if the license server has a new terms of service</param>
        /// <param name="newTermsOfServiceText">The new Terms of Service text.</param>
        public TermsOfServiceChangedEventArgs(Boolean newTermsOfService, String newTermsOfServiceText)
            : base()
        {
            this.newTermsOfService = newTermsOfService;
            this.newTermsOfServiceText = newTermsOfServiceText;
        }

        /// <summary>
        /// True if this is a new Terms of Service
        /// </summary>
        public Boolean NewTermsOfService { get { return newTermsOfService; } }

        /// <summary>
        /// The new Terms of Service text.
        /// </summary>
        public String NewTermsOfServiceText { get { return newTermsOfServiceText; } }
    }

    /// <summary>
    /// DisplayTermsOfServiceEventArgs class.  Used by the application to respond to DisplayTermsOfService events.
    /// </summary>
    public class DisplayTermsOfServiceEventArgs : EventArgs
    {
        /// <summary>
        /// Construct method used internally.
        /// </summary>
        public DisplayTermsOfServiceEventArgs()
            : base()
        {
        }

        /// <summary>
        /// The message of the event.
        /// </summary>
        public String Message { get; set; }
    }

    /// <summary>
    /// AcceptedTermsOfServiceEventArgs class.  Contains the events used when the Terms of Service is accepted.
    /// </summary>
    public class AcceptedTermsOfServiceEventArgs : EventArgs
    {
        private bool accepted;

        /// <summary>
        /// Construct method used internally.
        /// </summary>
        /// <param name="accepted">True if the Terms of Service is accepted.</param>
        public AcceptedTermsOfServiceEventArgs(Boolean accepted)
            : base()
        {
            this.accepted = accepted;
        }

        /// <summary>
        /// Gets the Accepted setting.
        /// </summary>
        public bool Accepted { get { return accepted; } }

        /// <summary>
        /// The message of the event.
        /// </summary>
        public String Message { get; set; }
    }

    /// <summary>
    /// LoggedOutEventArgs class.  Contains the data when the user is logged out.
    /// </summary>
    public class LoggedOutEventArgs : EventArgs
    {
        /// <summary>
        /// Construct method used internally.
        /// </summary>
        public LoggedOutEventArgs()
            : base()
        {
        }

        /// <summary>
        /// The message of the event.
        /// </summary>
        public String Message { get; set; }
    }

    /// <summary>
    /// RequestProcessedEventArgs class.  RequestProcessed event args.
    /// </summary>
    public class RequestProcessedEventArgs : EventArgs
    {
        private String message;

        /// <summary>
        /// Construct method used internally.
        /// </summary>
        /// <param name="message">Request Processed message, i.e. RequestAccepted</param>
        public RequestProcessedEventArgs(String message)
            : base()
        {
            this.message = message;
        }

        /// <summary>
        /// The RequestProcessed event message, i.e. RequestAccepted
        /// </summary>
        public String Message { get { return message; } }
    }
}
