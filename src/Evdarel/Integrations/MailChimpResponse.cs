namespace Evdarel.Integrations
{
	/// <summary>
	/// Outcome of a newsletter sign-up; Message carries the server's text for the player.
	/// </summary>
	public class MailChimpResponse
	{
		public enum ResponseCode { OK, AlreadySubscribed, ServerError }

		public ResponseCode Code { get; private set; }
		public string Message { get; private set; }

		public MailChimpResponse(ResponseCode code, string message)
		{
			Code = code;
			Message = message;
		}
	}
}
