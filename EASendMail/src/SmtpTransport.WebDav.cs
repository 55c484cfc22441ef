/*
 * Uploads a raw MIME message to a WebDAV URL with HTTP PUT. If the message bytes contain a Bcc
 * field, it then sets that value as a DAV property with PROPPATCH. Finally it sends MOVE with the
 * mailbox string as the Destination. Each request carries the same credentials and its own copy of
 * the shared cookies. Bodies are written in chunks of at most 8191 bytes, each with its own
 * timeout, and every step is logged to conversation and to the log file.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;

namespace EASendMail
{
	public sealed partial class SmtpTransport : MailClientBase
	{
		/// <summary>
		/// Returns the UTF-8 text of the MOVE response; any exception is first appended to
		/// conversation and then rethrown unchanged.
		/// </summary>
		internal async Task<string> DavPutMailAsync(string url, string user, string password, byte[] body, string mailbox)
		{
			try
			{
				// Create a http web request for the mail box url
				HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
				// The slash search starts at index 8, past the scheme, so host ends just before
				// the path; a URL with no slash after that point makes Substring throw.
				String host = url.Substring(0, url.IndexOf("/", 8));
				if (cookies != null)
				{
					request.CookieContainer = new CookieContainer();
					foreach (Cookie cookie in cookies)
					{
						request.CookieContainer.Add(new Uri(host), cookie);
					}
				}

				String userName = user;
				String pass = password;
				String domain = "";
				// A user written as domain, backslash, name is split at the first backslash;
				// without one the domain stays empty and the two-argument credential is used.
				int nSlash = userName.IndexOf("\\");
				if (nSlash != -1)
				{
					domain = userName.Substring(0, nSlash);
					userName = userName.Substring(nSlash + 1);
				}

				if (domain.Length == 0)
				{
					request.Credentials = new NetworkCredential(userName, pass);
				}
				else
				{
					request.Credentials = new NetworkCredential(userName, pass, domain);
				}

				// HTTP PUT
				request.Method = "PUT";
				request.ContentType = "message/rfc822";

				// Create http request stream and write data
				conversation.Append("Ready to PUT data\r\n");
				await AppendLogFileAsync("Ready to PUT data\r\n");
				// The request stream is opened before the Connected and Authorized events fire, so
				// handlers run after the connection exists.
				Stream stream = await request.GetRequestStreamAsync();

				EventHandler<StatusEventArgs> statusHandler = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref connectedTokens).InvocationList;
				if (statusHandler != null)
				{
					statusHandler(this, new StatusEventArgs { Status = "Connected" });
				}

				int offset = 0;
				int remaining = body.Length - offset;
				// Chunking lets a timeout apply per write and lets progress be reported between
				// writes.
				int chunkSize = 8191;
				int chunkLength = 0;
				CancellationTokenSource cancelSource = null;

				statusHandler = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref authorizedTokens).InvocationList;
				if (statusHandler != null)
				{
					statusHandler(this, new StatusEventArgs { Status = "Authorized" });
				}

				while (remaining > 0)
				{
					if (remaining > chunkSize)
					{
						chunkLength = chunkSize;
					}
					else
					{
						chunkLength = remaining;
					}

					// A new source per chunk means timeout (in seconds) limits each chunk write,
					// not the whole upload.
					cancelSource = new CancellationTokenSource();
					try
					{
						cancelSource.CancelAfter(timeout * 1000);
						if (cancellationToken == CancellationToken.None)
						{
							await stream.WriteAsync(body, offset, chunkLength, cancelSource.Token);
						}
						else
						{
							// The linked token fires on either caller cancellation or the
							// per-chunk timeout.
							using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancelSource.Token))
							{
								await stream.WriteAsync(body, offset, chunkLength, linkedSource.Token);
							}
						}
					}
					catch (TaskCanceledException)
					{
						// If the timeout source fired, the failure is reported as an unresponsive
						// host; otherwise the caller cancelled.
						if (cancelSource.IsCancellationRequested)
						{
							throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
						}
						throw new Exception("Operation was cancelled!");
					}

					offset += chunkLength;
					remaining -= chunkLength;

					EventHandler<ProgressEventArgs> progressHandler = EventRegistrationTokenTable<EventHandler<ProgressEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref sendingDataStreamTokens).InvocationList;
					if (progressHandler != null)
					{
						// Sent is cumulative: a 20000-byte body is written as 8191, 8191 and 3618
						// bytes, reporting 8191, 16382 and 20000 of 20000.
						progressHandler(this, new ProgressEventArgs { Sent = offset, Total = body.Length });
					}
					cancelSource.Dispose();
					cancelSource = null;
				}

				conversation.Append("End to PUT data\r\n");
				await AppendLogFileAsync("End to PUT data\r\n");

				// Read http put response body
				WebResponse response = await request.GetResponseAsync();
				// The request stream is closed only after the response arrives, and the variable
				// is reused to read the response.
				stream.Dispose();
				stream = response.GetResponseStream();

				byte[] readBuff = await GetResponseDataAsync(stream, 0);
				String responseText = Encoding.UTF8.GetString(readBuff, 0, readBuff.Length);
				conversation.Append(responseText);
				await AppendLogFileAsync(responseText);

				// Check if email has Bcc
				int nFrom = 0;
				int nTo = 0;
				String strBcc = "";
				HttpWebRequest moveRequest = null;
				// GetBetween looks for Bcc in the raw message bytes and, when found, leaves the
				// field value in strBcc.
				if (MailConstants.GetBetween((ByteCursor)body, "Bcc", ref strBcc, ref nFrom, ref nTo))
				{
					// We use WebDav to update header.
					String propReq = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
					"<d:propertyupdate xmlns:d=\"DAV:\" xmlns:header=\"urn:schemas:mailheader:\" >" +
					"<d:set><d:prop>" +
					"<header:bcc>" + System.Security.SecurityElement.Escape(strBcc) + "</header:bcc>" +
					"</d:prop></d:set>" +
					"</d:propertyupdate>";

					// SecurityElement.Escape has already replaced XML special characters in the
					// Bcc value, so addresses containing ampersands or angle brackets keep the XML
					// well formed.
					byte[] bodyBytes = Encoding.UTF8.GetBytes(propReq);

					conversation.Append("Add Bcc\r\n");
					await AppendLogFileAsync("Add Bcc\r\n");

					// Each HttpWebRequest is single use, so PROPPATCH needs a new request with its
					// own credentials and cookie container.
					moveRequest = WebRequest.Create(url) as HttpWebRequest;
					if (domain.Length == 0)
					{
						moveRequest.Credentials = new NetworkCredential(userName, pass);
					}
					else
					{
						moveRequest.Credentials = new NetworkCredential(userName, pass, domain);
					}

					if (cookies != null)
					{
						moveRequest.CookieContainer = new CookieContainer();
						foreach (Cookie cookie in cookies)
						{
							moveRequest.CookieContainer.Add(new Uri(host), cookie);
						}
					}

					moveRequest.Method = "PROPPATCH";
					moveRequest.ContentType = "text/xml";
					// Mono sends the body of a PROPPATCH without a length unless it is given.
					moveRequest.ContentLength = bodyBytes.Length;

					// Create http request stream and write data
					stream.Dispose();
					stream = await moveRequest.GetRequestStreamAsync();

					// The same chunked, per-chunk-timeout write as the PUT, but without progress
					// events.
					offset = 0;
					remaining = bodyBytes.Length - offset;
					chunkSize = 8191;
					chunkLength = 0;
					while (remaining > 0)
					{
						if (remaining > chunkSize)
						{
							chunkLength = chunkSize;
						}
						else
						{
							chunkLength = remaining;
						}

						cancelSource = new CancellationTokenSource();
						try
						{
							cancelSource.CancelAfter(timeout * 1000);
							if (cancellationToken == CancellationToken.None)
							{
								await stream.WriteAsync(bodyBytes, offset, chunkLength, cancelSource.Token);
							}
							else
							{
								using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancelSource.Token))
								{
									await stream.WriteAsync(bodyBytes, offset, chunkLength, linkedSource.Token);
								}
							}
						}
						catch (TaskCanceledException)
						{
							if (cancelSource.IsCancellationRequested)
							{
								throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
							}
							throw new Exception("Operation was cancelled!");
						}

						offset += chunkLength;
						remaining -= chunkLength;
						cancelSource.Dispose();
						cancelSource = null;
					}

					// Read http response body
					response = await moveRequest.GetResponseAsync();
					stream.Dispose();
					stream = response.GetResponseStream();
					// The PROPPATCH response is read to complete the request but is not logged or
					// checked.
					readBuff = await GetResponseDataAsync(stream, 0);

					conversation.Append("End to Add Bcc\r\n");
					await AppendLogFileAsync("End to Add Bcc\r\n");
				}

				// Use Move method to move the email message to the destination folder
				moveRequest = WebRequest.Create(url) as HttpWebRequest;
				if (domain.Length == 0)
				{
					moveRequest.Credentials = new NetworkCredential(userName, pass);
				}
				else
				{
					moveRequest.Credentials = new NetworkCredential(userName, pass, domain);
				}

				if (cookies != null)
				{
					moveRequest.CookieContainer = new CookieContainer();
					foreach (Cookie cookie in cookies)
					{
						moveRequest.CookieContainer.Add(new Uri(host), cookie);
					}
				}

				moveRequest.Method = "MOVE";
				// mailbox is passed unchanged as the Destination header and must be a full target
				// URL the server accepts.
				moveRequest.Headers["Destination"] = mailbox;

				conversation.Append("Ready to MOVE\r\n");
				await AppendLogFileAsync("Ready to MOVE\r\n");
				response = await moveRequest.GetResponseAsync();
				conversation.Append("End to Move\r\n");
				await AppendLogFileAsync("End to Move\r\n");

				stream.Dispose();
				stream = response.GetResponseStream();
				// Only the MOVE response is returned, so callers see the result of the final step,
				// not of PUT or PROPPATCH.
				readBuff = await GetResponseDataAsync(stream, 0);
				stream.Dispose();
				responseText = Encoding.UTF8.GetString(readBuff, 0, readBuff.Length);
				conversation.Append(responseText);
				await AppendLogFileAsync(responseText);
				return responseText;
			}
			catch (Exception ep)
			{
				// The exception text goes to conversation but not to the log file; the bare throw
				// keeps the original stack trace.
				conversation.Append(ep.ToString());
				throw;
			}
		}
	}
}
