namespace LicenseServices
{
    using System.Collections.Generic;
    using Eventing;

    /// <summary>
    /// The page of the session log that the user sees: keeps its entries and shows each in the session log view.
    /// </summary>
    public class SessionLogEntryPage
    {
        #region fields

        /// <summary>
        /// The session log view.
        /// </summary>
        private readonly ISessionLogView view;

        /// <summary>
        /// The entries of the page.
        /// </summary>
        private readonly List<string> entries = new List<string>();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionLogEntryPage"/> class.
        /// </summary>
        /// <param name="view">The session log view that shows the entries.</param>
        public SessionLogEntryPage(ISessionLogView view)
        {
            this.view = view;
        }

        #region properties

        /// <summary>
        /// Gets the page of the session log view that the provider was initialized with.
        /// </summary>
        public static SessionLogEntryPage ProvidedView { get; internal set; }

        /// <summary>
        /// Gets the logger that writes the page's entries: the page itself.
        /// </summary>
        public SessionLogEntryPage Logger
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Adds an entry to the page and shows it in the view.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="eventType">The kind of event.</param>
        /// <param name="format">The text, or its format.</param>
        /// <param name="args">The values of the format.</param>
        public void Add(Severity severity, EventType eventType, string format, params object[] args)
        {
            string entry = Eventing.Logger.Format(severity, eventType, format, args);

            lock (this.entries)
            {
                this.entries.Add(entry);
            }

            this.view.AppendText(entry);
        }

        /// <summary>
        /// Clears the entries of the page.
        /// </summary>
        public void Clear()
        {
            lock (this.entries)
            {
                this.entries.Clear();
            }
        }

        #endregion
    }
}
