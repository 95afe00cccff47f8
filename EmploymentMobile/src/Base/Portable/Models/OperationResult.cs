/*
 * Outcome of an operation. It has no zero member, so default is unnamed.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public enum OperationResult
    {
        Suceeded = 1,
        Failed = 2,
        Canceled = 3
    }
}
