using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Evdarel.Integrations {
	/// <summary>
	/// Newsletter sign-up through the MailChimp v3 API at Settings.MAILCHIMP_API_URL: adds the
	/// member to Settings' list in Settings' group. The request is a WWW post in a coroutine; the
	/// callback runs when it is done, with the answer in MCResponse.
	/// </summary>
	public class MailChimp : MonoBehaviour {
		public MailChimpResponse MCResponse { get; private set; }

		public void Subscribe(string firstName, string lastName, string email, Action callback) {
			StartCoroutine(DoSubscribe(firstName, lastName, email, callback));
		}

		IEnumerator DoSubscribe(string firstName, string lastName, string email, Action callback) {
			Debug.Log("MailChimp: subscribing " + email + " to list " + Settings.MAILCHIMP_LIST_ID + " (grouping " + Settings.MAILCHIMP_GROUPINGS_NAME + ", group " + Settings.MAILCHIMP_GROUP_NAME + ")");
			string body = "{\"email_address\":" + Quote(email) + ",\"status\":\"subscribed\",\"merge_fields\":{\"FNAME\":" + Quote(firstName)
				+ ",\"LNAME\":" + Quote(lastName) + "},\"interests\":{" + Quote(Settings.MAILCHIMP_GROUP_NAME) + ":true}}";
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("apikey:" + Settings.MAILCHIMP_API_KEY));
			headers["Content-Type"] = "application/json";
			WWW www = new WWW(Settings.MAILCHIMP_API_URL + "/3.0/lists/" + Settings.MAILCHIMP_LIST_ID + "/members", Encoding.UTF8.GetBytes(body), headers);
			yield return www;

			if (www.error == null) {
				MCResponse = new MailChimpResponse(MailChimpResponse.ResponseCode.OK, string.Empty);
			} else {
				// The error body's "detail" is the text for the player; a repeat is titled "Member Exists".
				string text = www.text;
				int start = text.IndexOf("\"detail\":\"");
				string detail = start < 0 ? www.error : text.Substring(start + 10, text.IndexOf('"', start + 10) - start - 10);
				MCResponse = new MailChimpResponse(text.Contains("\"Member Exists\"") ? MailChimpResponse.ResponseCode.AlreadySubscribed
					: MailChimpResponse.ResponseCode.ServerError, detail);
			}
			Debug.Log("MailChimp: " + MCResponse.Code + " " + MCResponse.Message);
			if (callback != null) {
				callback();
			}
		}

		static string Quote(string s) {
			return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}
	}
}
