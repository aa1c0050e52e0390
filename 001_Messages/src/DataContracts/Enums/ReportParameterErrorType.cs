/*
 * Report parameter error kinds numbered 0 to 3; FileNotFound is the default.
 */
namespace Messages.DataContracts.Enums
{
    public enum ReportParameterErrorType
    {
        FileNotFound,
        PasswordIsEmpty,
        PrivateKeyNotExists,
        CertificateNotLoaded
    }
}
