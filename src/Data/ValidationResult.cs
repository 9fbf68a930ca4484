/*
 * Mutable result that pairs a pass flag with a message. The parameterless constructor leaves the
 * flag false and the message null.
 */
namespace XiuZhen.Data {
    public class ValidationResult {
        private bool isValidated;
        private string message;

        public ValidationResult() {

        }

        public ValidationResult(bool isValidated, string message) {
            this.isValidated = isValidated;
            this.message = message;
        }

        public bool IsValidated { get => isValidated; set => isValidated = value; }
        public string Message { get => message; set => message = value; }
    }
}
