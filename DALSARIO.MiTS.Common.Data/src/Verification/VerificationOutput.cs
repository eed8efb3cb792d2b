/*
 * Holds a verification message with its severity and a suggestion, and can ask an optional display
 * object to show the related item.
 */
namespace DALSARIO.MiTS.Common.Data.Verification
{
    public class VerificationOutput : IVerificationOutput
    {
        private readonly IEntityDisplay _display;

        public VerificationOutput(string message, VerificationOutput.Level type, IEntityDisplay display = null, string suggestion = "")
        {
            Message = message;
            Type = type;
            _display = display;
            Suggestion = suggestion;
        }

        public string Message { get; }

        public VerificationOutput.Level Type { get; }

        public string Suggestion { get; }

        public void Display() => _display?.Display(null);

        /// <summary>
        /// Equality uses only the level and the message, so list lookups such as Contains and
        /// Remove treat two outputs with the same level and text as the same. Display and
        /// suggestion are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is VerificationOutput verificationOutput && Type.Equals(verificationOutput.Type) && Equals(Message, verificationOutput.Message);
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ Message.GetHashCode();
        }

        public enum Level
        {
            Info,
            Warning,
            Warning2,
            Error
        }
    }
}
