namespace LicenseServices
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Listens, through the <see cref="PropertyChangedEventManager"/>, to the change of one property, and calls its handler for it.
    /// </summary>
    public class PropertyChangedWeakEventListener : IWeakEventListener
    {
        /// <summary>
        /// The object the handler belongs to, handed to it as the sender.
        /// </summary>
        private readonly object owner;

        /// <summary>
        /// The property listened to.
        /// </summary>
        private readonly string propertyName;

        /// <summary>
        /// The handler.
        /// </summary>
        private readonly PropertyChangedEventHandler handler;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangedWeakEventListener"/> class.
        /// </summary>
        /// <param name="owner">The object the handler belongs to.</param>
        /// <param name="propertyName">The property listened to.</param>
        /// <param name="handler">The handler.</param>
        public PropertyChangedWeakEventListener(object owner, string propertyName, PropertyChangedEventHandler handler)
        {
            this.owner = owner;
            this.propertyName = propertyName;
            this.handler = handler;
        }

        /// <summary>
        /// Receives an event: calls the handler where it tells of the property, or, with an empty or null name, of all properties.
        /// </summary>
        /// <param name="managerType">The type of the event manager.</param>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        /// <returns><c>true</c> where the event was handled.</returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            PropertyChangedEventArgs args = e as PropertyChangedEventArgs;

            if (managerType != typeof(PropertyChangedEventManager) || args == null || (!string.IsNullOrEmpty(args.PropertyName) && args.PropertyName != this.propertyName))
                return false;

            this.handler(this.owner, args);
            return true;
        }
    }
}
