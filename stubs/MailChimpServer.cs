// Stand-in for the MailChimp API (v3.0) on this machine: a small HTTP server on loopback that keeps
// the subscribers of each list. POST {base}/3.0/lists/{listId}/members with basic auth
// ("anystring:KEY") and JSON {"email_address","status","merge_fields":{"FNAME","LNAME"},"interests"}
// subscribes an e-mail and answers with the member; an e-mail already on the list is answered
// 400 with the title "Member Exists".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

/// <summary>
/// Answers subscription requests on a loopback HTTP listener and keeps each list's members in
/// memory, locked on the list dictionary. Start opens the listener and runs Serve in the
/// background; Handle checks the path, key and method, then adds the member or refuses a duplicate
/// e-mail, and Answer writes the JSON reply.
/// </summary>
public class MailChimpServer : IDisposable
{
	public class Member
	{
		public string EmailAddress;
		public string Status;
		public string FirstName;
		public string LastName;
		public Dictionary<string, bool> Interests = new Dictionary<string, bool>();
	}

	private readonly Dictionary<string, List<Member>> lists = new Dictionary<string, List<Member>>();
	private HttpListener listener;

	/// <summary>When set, the password of the basic auth must be this key; else any key is taken.</summary>
	public string ApiKey;

	public string BaseAddress { get; private set; }

	/// <summary>Starts listening on 127.0.0.1 at the port (0: a free one); returns the base address, e.g. "http://127.0.0.1:PORT/".</summary>
	public string Start(int port = 0)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		BaseAddress = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(BaseAddress);
		listener.Start();
		Task.Run(Serve);
		return BaseAddress;
	}

	public void Stop()
	{
		if (listener == null)
			return;
		listener.Close();
		listener = null;
	}

	public void Dispose()
	{
		Stop();
	}

	/// <summary>The subscribers of a list, in the order they came.</summary>
	public List<Member> Members(string listId)
	{
		lock (lists)
		{
			List<Member> members;
			return lists.TryGetValue(listId, out members) ? new List<Member>(members) : new List<Member>();
		}
	}

	private async Task Serve()
	{
		var current = listener;
		while (current != null && current.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await current.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Handle(context);
			}
			catch (Exception e)
			{
				Answer(context.Response, 500, Problem(500, "Internal Server Error", e.Message));
			}
		}
	}

	private void Handle(HttpListenerContext context)
	{
		var request = context.Request;
		string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
		bool membersPath = parts.Length == 4 && parts[0] == "3.0" && parts[1] == "lists" && parts[3] == "members";
		if (!membersPath)
		{
			Answer(context.Response, 404, Problem(404, "Resource Not Found", "The requested resource could not be found."));
			return;
		}
		if (!Authorized(request.Headers["Authorization"]))
		{
			Answer(context.Response, 401, Problem(401, "API Key Invalid", "Your API key may be invalid, or you've attempted to access the wrong datacenter."));
			return;
		}
		if (request.HttpMethod != "POST")
		{
			Answer(context.Response, 405, Problem(405, "Method Not Allowed", "The requested method and resource are not compatible."));
			return;
		}

		string listId = parts[2];
		JsonNode body;
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
		{
			try { body = JsonNode.Parse(reader.ReadToEnd()); }
			catch (JsonException) { body = null; }
		}
		string email = body == null ? null : (string)body["email_address"];
		if (email == null || email.IndexOf('@') <= 0 || email.IndexOf('@') == email.Length - 1)
		{
			Answer(context.Response, 400, Problem(400, "Invalid Resource", "Please provide a valid email address."));
			return;
		}

		// A missing status becomes subscribed here, though MailChimp requires status on this call
		// and answers 400 without it.
		var member = new Member
		{
			EmailAddress = email,
			Status = (string)body["status"] ?? "subscribed",
			FirstName = body["merge_fields"] == null ? string.Empty : (string)body["merge_fields"]["FNAME"] ?? string.Empty,
			LastName = body["merge_fields"] == null ? string.Empty : (string)body["merge_fields"]["LNAME"] ?? string.Empty,
		};
		var interests = body["interests"] as JsonObject;
		if (interests != null)
			foreach (var interest in interests)
				member.Interests[interest.Key] = interest.Value != null && (bool)interest.Value;

		lock (lists)
		{
			List<Member> members;
			// A list id never seen is created on its first post, where MailChimp answers 404 for a
			// list that does not exist.
			if (!lists.TryGetValue(listId, out members))
				lists[listId] = members = new List<Member>();
			if (members.Exists(m => string.Equals(m.EmailAddress, email, StringComparison.OrdinalIgnoreCase)))
			{
				Answer(context.Response, 400, Problem(400, "Member Exists",
					email + " is already a list member. Use PUT to insert or update list members."));
				return;
			}
			members.Add(member);
		}
		Answer(context.Response, 200, MemberJson(listId, member));
	}

	private bool Authorized(string header)
	{
		if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
			return false;
		string credentials;
		try { credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())); }
		catch (FormatException) { return false; }
		int colon = credentials.IndexOf(':');
		if (colon < 0)
			return false;
		string key = credentials.Substring(colon + 1);
		// With no ApiKey set, any non-empty key passes, where MailChimp rejects a key it did not
		// issue.
		return ApiKey == null ? key.Length > 0 : key == ApiKey;
	}

	private static JsonObject Problem(int status, string title, string detail)
	{
		return new JsonObject
		{
			["type"] = "http://developer.mailchimp.com/documentation/mailchimp/guides/error-glossary/",
			["title"] = title,
			["status"] = status,
			["detail"] = detail,
			["instance"] = Guid.NewGuid().ToString(),
		};
	}

	private static JsonObject MemberJson(string listId, Member member)
	{
		var interests = new JsonObject();
		foreach (var interest in member.Interests)
			interests[interest.Key] = interest.Value;
		string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(member.EmailAddress.ToLowerInvariant()))).ToLowerInvariant();
		return new JsonObject
		{
			["id"] = hash,
			["email_address"] = member.EmailAddress,
			["status"] = member.Status,
			["merge_fields"] = new JsonObject { ["FNAME"] = member.FirstName, ["LNAME"] = member.LastName },
			["interests"] = interests,
			["list_id"] = listId,
		};
	}

	private static void Answer(HttpListenerResponse response, int status, JsonObject json)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(json.ToJsonString());
		response.StatusCode = status;
		response.ContentType = "application/json; charset=utf-8";
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.Close();
	}
}
