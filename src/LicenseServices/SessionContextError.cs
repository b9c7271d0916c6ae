namespace LicenseServices
{
    using System.Collections.Generic;
    using ActivationFramework;
    using Eventing;
    using LicenseClient;

    /// <summary>
    /// Keeps the requests and errors that the provider caches while the session context is lost,
    /// and hands the requests back to the provider's queue.
    /// </summary>
    internal static class SessionContextError
    {
        /// <summary>
        /// The cached requests.
        /// </summary>
        private static readonly List<ClientOptions> requests = new List<ClientOptions>();

        /// <summary>
        /// The cached errors.
        /// </summary>
        private static readonly List<MessageResponse> errors = new List<MessageResponse>();

        /// <summary>
        /// Caches an error of the service.
        /// </summary>
        /// <param name="response">The service's answer.</param>
        public static void Cache(MessageResponse response)
        {
            lock (requests)
            {
                errors.Add(response);
            }
        }

        /// <summary>
        /// Caches a request until the session context is restored.
        /// </summary>
        /// <param name="request">The request.</param>
        public static void Cache(ClientOptions request)
        {
            lock (requests)
            {
                requests.Add(request);
            }

            Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Cached '{0}' request until the session context is restored.", request.Type);
        }

        /// <summary>
        /// Hands a request back to the provider's queue.
        /// </summary>
        /// <param name="request">The request.</param>
        public static void Execute(ClientOptions request)
        {
            LicensingAssistant.Instance.EnqueueEvent(request);
        }

        /// <summary>
        /// Hands the cached requests back to the provider's queue and forgets the cached errors.
        /// </summary>
        public static void MoveCache()
        {
            ClientOptions[] cached;

            lock (requests)
            {
                cached = requests.ToArray();
                requests.Clear();
                errors.Clear();
            }

            foreach (ClientOptions request in cached)
                Execute(request);
        }
    }
}
