using System.Text.RegularExpressions;

namespace Evdarel.Utils {
	public static class Validation {
		static readonly Regex emailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

		/// <summary>
		/// One "@" with a name before it and a dotted domain after it, no spaces.
		/// </summary>
		public static bool IsValidEmail(string email) {
			if (string.IsNullOrEmpty(email)) {
				return false;
			}
			return emailPattern.IsMatch(email.Trim());
		}
	}
}
