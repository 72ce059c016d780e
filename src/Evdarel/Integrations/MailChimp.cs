using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Evdarel.Integrations
{
	/// <summary>
	/// Newsletter sign-up through the MailChimp v3 API at Settings.MAILCHIMP_API_URL: adds the
	/// member to Settings' list in Settings' group. The request runs off the main thread; the
	/// callback runs in a later frame on the main thread, with the answer in MCResponse.
	/// </summary>
	public class MailChimp : MonoBehaviour
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public MailChimpResponse MCResponse { get; private set; }

		public void Subscribe(string firstName, string lastName, string email, Action callback)
		{
			StartCoroutine(DoSubscribe(firstName, lastName, email, callback));
		}

		IEnumerator DoSubscribe(string firstName, string lastName, string email, Action callback)
		{
			Debug.Log("MailChimp: subscribing " + email + " to list " + Settings.MAILCHIMP_LIST_ID + " (grouping " + Settings.MAILCHIMP_GROUPINGS_NAME + ", group " + Settings.MAILCHIMP_GROUP_NAME + ")");
			Task<MailChimpResponse> request = Post(firstName, lastName, email);
			while (!request.IsCompleted) {
				yield return null;
			}
			MCResponse = request.Result;
			Debug.Log("MailChimp: " + MCResponse.Code + " " + MCResponse.Message);
			if (callback != null) {
				callback();
			}
		}

		static async Task<MailChimpResponse> Post(string firstName, string lastName, string email)
		{
			JsonObject body = new JsonObject {
				["email_address"] = email,
				["status"] = "subscribed",
				["merge_fields"] = new JsonObject { ["FNAME"] = firstName, ["LNAME"] = lastName },
				["interests"] = new JsonObject { [Settings.MAILCHIMP_GROUP_NAME] = true }
			};
			string url = Settings.MAILCHIMP_API_URL + "/3.0/lists/" + Uri.EscapeDataString(Settings.MAILCHIMP_LIST_ID) + "/members";
			try {
				using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url)) {
					message.Headers.Authorization = new AuthenticationHeaderValue("Basic",
						Convert.ToBase64String(Encoding.UTF8.GetBytes("apikey:" + Settings.MAILCHIMP_API_KEY)));
					message.Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json");
					using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false)) {
						string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
						if (response.IsSuccessStatusCode) {
							return new MailChimpResponse(MailChimpResponse.ResponseCode.OK, string.Empty);
						}
						string title = ReadField(text, "title");
						string detail = ReadField(text, "detail");
						string shown = string.IsNullOrEmpty(detail) ? ((int)response.StatusCode + " " + response.ReasonPhrase) : detail;
						if (title == "Member Exists") {
							return new MailChimpResponse(MailChimpResponse.ResponseCode.AlreadySubscribed, shown);
						}
						return new MailChimpResponse(MailChimpResponse.ResponseCode.ServerError, shown);
					}
				}
			} catch (Exception e) {
				return new MailChimpResponse(MailChimpResponse.ResponseCode.ServerError, e.Message);
			}
		}

		/// <summary>
		/// A string field of the JSON error body, or null when the body is not such JSON.
		/// </summary>
		static string ReadField(string json, string name)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					JsonElement value;
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String) {
						return value.GetString();
					}
				}
			} catch (JsonException) {
			}
			return null;
		}
	}
}
