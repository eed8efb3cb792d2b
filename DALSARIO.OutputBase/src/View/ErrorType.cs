/*
 * Two severities, Error and Warning; default(ErrorType) is Error.
 */
namespace DALSARIO.OutputBase.View
{
    public enum ErrorType { Error, Warning }
}
