namespace LicenseServices
{
    /// <summary>
    /// Handles a reset of the session.
    /// </summary>
    /// <param name="sender">The source of the reset.</param>
    public delegate void ChangeHandler(object sender);

    /// <summary>Handles the authentication event.</summary>
    public delegate void AuthenticationEventHandler(object sender, AuthenticationEventArgs e);

    /// <summary>Handles the event that asks to display the terms of service.</summary>
    public delegate void DisplayTermsOfServiceEventHandler(object sender, DisplayTermsOfServiceEventArgs e);

    /// <summary>Handles the event that the terms of service changed.</summary>
    public delegate void TermsOfServiceChangedEventHandler(object sender, TermsOfServiceChangedEventArgs e);

    /// <summary>Handles the event that the terms of service were accepted.</summary>
    public delegate void AcceptedTermsOfServiceEventHandler(object sender, AcceptedTermsOfServiceEventArgs e);

    /// <summary>Handles the logged out event.</summary>
    public delegate void LoggedOutEventHandler(object sender, LoggedOutEventArgs e);

    /// <summary>Handles the request processed event.</summary>
    public delegate void RequestProcessedEventHandler(object sender, RequestProcessedEventArgs e);
}
