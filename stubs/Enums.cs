// Stand-in for the licensing service's client library (not the real one): the statuses and categories of its answers.
namespace LicenseClient
{
    /// <summary>The status of an answer.</summary>
    public enum MessageResponseStatus { None, OK, Error }

    /// <summary>What became of a request.</summary>
    public enum RequestStatus { None, Accepted, Refused }

    /// <summary>Why a request failed.</summary>
    public enum ErrorCategory { None, Unknown, UserAuthentication, InvalidSession, InvalidTOSId, UnsupportedProtocolVersion, ActivationPending, CheckOut, CheckIn }

    /// <summary>The state of a license after an install.</summary>
    public enum LicenseInstallStatus { NotAvailable, Stored, Rejected }

    /// <summary>The state of a license after a checkout.</summary>
    public enum CheckoutLicenseStatus { NotAvailable, Available, InUse, RenewalRequired }

    /// <summary>The state of a license after a check-in.</summary>
    public enum CheckInLicenseStatus { NotAvailable, Success, AlreadyCheckedIn, NotCheckedOut, Failure }

    /// <summary>The state of a product's licenses after all were checked in.</summary>
    public enum CheckInLicensesStatus { NotAvailable, Success, Failure }

    /// <summary>The state of a logon.</summary>
    public enum LogonStatus { Failed, Succeeded, ConfirmationRequired }
}
