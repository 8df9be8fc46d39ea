/*
 * Sends a support ticket as signed JSON over HTTP POST and turns the outcome into a TicketResult.
 * SendTicketAsync builds a TicketRequest from the studio configuration, the text and an optional
 * attachment, and fingerprints it so the request ID and send time stay stable across repeated
 * sends of the same content. It then serializes the request, signs timestamp, nonce and body with
 * HMAC-SHA256, and posts it with those values in headers. Every call shares one HttpClient and one
 * single-entry request-ID cache guarded by CacheLock, and that cache is cleared only after a
 * confirmed success. Network and parsing failures come back as unsuccessful results instead of
 * exceptions.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Security.Cryptography;
using StringResources;
using SelvoLia.Models;

namespace App.Tickets
{
    // =========================================================================
    //  INVIO TICKET  — HTTPS + token HMAC-SHA256 (anti-replay)
    // =========================================================================
    static class TicketSender
    {
        /// <summary>
        /// The same encoding turns the JSON into the sent body, builds the signature prefix, writes
        /// the fingerprint strings and decodes responses, so the signed bytes and the sent bytes
        /// match.
        /// </summary>
        static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);
        // Singleton: un solo HttpClient per tutta la vita del processo (riuso connessione, nessun port exhaustion).
        static readonly HttpClient Client = CreateClient();

        static HttpClient CreateClient()
        {
            var client = new HttpClient();
            // Sixty seconds, the figure that the timeout message in SendTicketAsync quotes.
            client.Timeout = TimeSpan.FromSeconds(60);
            // The User-Agent is a table string followed by the application version.
            client.DefaultRequestHeaders.UserAgent.ParseAdd(StringTable.GetString019() + AppInfo.GetVersionString());
            return client;
        }

        // Session cache: stesso contenuto → stesso RequestId, così il server può scartare i duplicati.
        static readonly object CacheLock = new object();
        /// <summary>
        /// The cache holds a single entry: a send with a different fingerprint overwrites it, so
        /// only the most recent content keeps its request ID.
        /// </summary>
        static string cachedFingerprint, cachedRequestId, cachedTimestamp;

        public static async Task<TicketResult> SendTicketAsync(StudioConfig config, string ticketText, Attachment attachment)
        {
            // This check sits outside the try block, so a missing configuration throws to the
            // caller instead of becoming a failure result.
            if (config == null) throw new ArgumentNullException(StringTable.GetString003());

            // Every text field is trimmed and null becomes empty. Without an attachment all three
            // attachment fields are empty; an attachment with null content keeps its name and MIME
            // type but sends an empty Base64 string.
            var request = new TicketRequest
            {
                Studio = Clean(config.Studio),
                PartitaIva = Clean(config.PartitaIva),
                Telefono = Clean(config.Telefono),
                Referente = Clean(config.Referente),
                Email = Clean(config.Email),
                Testo = (ticketText ?? string.Empty).Trim(),
                AppVersion = AppInfo.GetVersionString(),
                Pc = GetMachineName(),
                UtenteWindows = GetUserName(),
                AllegatoNome = attachment != null ? Clean(attachment.GetFileName()) : string.Empty,
                AllegatoMime = attachment != null ? Clean(attachment.GetMimeType()) : string.Empty,
                AllegatoBase64 = (attachment != null && attachment.GetContent() != null) ? Convert.ToBase64String(attachment.GetContent()) : string.Empty,
            };

            // RequestId + InviatoIl: stabili per stesso content → stesso ID sia al retry che al re-click.
            string fingerprint = ComputeFingerprint(request, attachment);
            string uuid, ts;
            // The fingerprint is taken before RequestId and InviatoIl are set, so those two values
            // never influence it; both must be assigned before Serialize runs.
            GetOrCreateRequestId(fingerprint, out uuid, out ts);
            request.RequestId = uuid;
            request.InviatoIl = ts;

            var json = Serialize(request);
            var body = Utf8.GetBytes(json);

            // Timestamp and nonce are fresh on every attempt even when the request ID is reused,
            // so a retry carries a new signature over the same logical request.
            string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            string nonce = Guid.NewGuid().ToString(StringTable.GetString162());
            string signature = ComputeSignature(timestamp, nonce, body);

            try
            {
                // Each call builds a new HttpRequestMessage, because HttpClient will not send the
                // same message instance twice.
                using (var req = new HttpRequestMessage(HttpMethod.Post, AppInfo.GetTicketServerUrl()))
                {
                    var ct = new ByteArrayContent(body);
                    ct.Headers.ContentType = new MediaTypeHeaderValue(StringTable.GetString163());
                    ct.Headers.ContentType.CharSet = StringTable.GetString164();
                    req.Content = ct;
                    // The API key, timestamp, nonce and signature travel as four headers whose
                    // names come from the table; the timestamp and nonce are the values the
                    // signature was computed over.
                    req.Headers.Add(StringTable.GetString165(), AppInfo.GetApiKey());
                    req.Headers.Add(StringTable.GetString166(), timestamp);
                    req.Headers.Add(StringTable.GetString167(), nonce);
                    req.Headers.Add(StringTable.GetString168(), signature);

                    using (var resp = await Client.SendAsync(req).ConfigureAwait(false))
                    {
                        // The body is read for every status code, because BuildResult can use the
                        // server's message from a non-success response.
                        string responseText = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                        var result = BuildResult(resp, responseText);
                        // Se il server ha confermato: rimuovi la cache per permettere re-invii sequenziali dello stesso dato.
                        if (result.GetIsSuccess()) ClearCache(fingerprint);
                        return result;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // HttpClient reports its timeout as TaskCanceledException, and the message quotes
                // Client.Timeout in seconds (60 with this client). The cache entry is kept, so a
                // retry reuses the same request ID.
                var failure = new TicketResult();
                failure.SetIsSuccess(false);
                failure.SetMessage(StringTable.GetString169() + Client.Timeout.TotalSeconds + StringTable.GetString170());
                return failure;
            }
            catch (HttpRequestException ex)
            {
                var failure = new TicketResult();
                failure.SetIsSuccess(false);
                // Connection-level failures report the message of the innermost inner exception.
                failure.SetMessage(StringTable.GetString171() + GetInnermostMessage(ex));
                return failure;
            }
            catch (Exception ex)
            {
                var failure = new TicketResult();
                failure.SetIsSuccess(false);
                // Any other failure during sending or reading also becomes an unsuccessful result
                // carrying the innermost message.
                failure.SetMessage(StringTable.GetString172() + GetInnermostMessage(ex));
                return failure;
            }
        }

        static TicketResult BuildResult(HttpResponseMessage response, string responseText)
        {
            TicketResponse parsed = ParseResponse(responseText);
            // Success needs all three conditions: a 2xx status, a body that parsed, and an esito
            // that TicketResponse accepts as ok.
            if (response.IsSuccessStatusCode && parsed != null && parsed.IsOk)
            {
                // A blank ticket ID becomes null and is left out of the message rather than shown
                // empty.
                string ticketId = string.IsNullOrWhiteSpace(parsed.TicketId) ? null : parsed.TicketId.Trim();
                string message = StringTable.GetString022();
                if (ticketId != null) message = message + StringTable.GetString023() + ticketId;
                message += StringTable.GetString024();
                var success = new TicketResult();
                success.SetIsSuccess(true);
                success.SetMessage(message);
                success.SetTicketId(ticketId);
                return success;
            }

            // The status code is recorded only for non-2xx responses: a 200 whose esito is not ok
            // yields a null code, while a 500 yields 500.
            int? statusCode = response.IsSuccessStatusCode ? (int?)null : (int)response.StatusCode;
            // A message supplied by the server is preferred over the generic table text, whatever
            // the status.
            if (parsed != null && !string.IsNullOrWhiteSpace(parsed.Messaggio))
            {
                var rejected = new TicketResult();
                rejected.SetIsSuccess(false);
                rejected.SetMessage(parsed.Messaggio);
                rejected.SetStatusCode(statusCode);
                return rejected;
            }

            var failure = new TicketResult();
            failure.SetIsSuccess(false);
            failure.SetMessage(StringTable.GetString025());
            failure.SetStatusCode(statusCode);
            return failure;
        }

        // Impronta SHA-256 del contenuto del ticket (allegato incluso): due invii identici condividono il RequestId,
        // permettendo al server di scartare il duplicato. Un nuovo contenuto genera un UUID fresco.
        static string ComputeFingerprint(TicketRequest request, Attachment attachment)
        {
            // The writer feeds a CryptoStream that hashes everything into Stream.Null, so only the
            // hash state is kept. BinaryWriter length-prefixes each string, so 'ab' followed by
            // 'c' hashes differently from 'a' followed by 'bc'.
            using (var sha = SHA256.Create())
            using (var cs = new CryptoStream(Stream.Null, sha, CryptoStreamMode.Write))
            using (var writer = new BinaryWriter(cs, Utf8))
            {
                writer.Write(Clean(request.Studio));
                writer.Write(Clean(request.PartitaIva));
                writer.Write(Clean(request.Telefono));
                writer.Write(Clean(request.Referente));
                writer.Write(Clean(request.Email));
                writer.Write(Clean(request.Testo));
                writer.Write(Clean(request.AppVersion));
                writer.Write(Clean(request.Pc));
                writer.Write(Clean(request.UtenteWindows));
                writer.Write(Clean(request.AllegatoNome));
                writer.Write(Clean(request.AllegatoMime));
                // Null content is hashed as a zero-length array, preceded by its length of 0, so
                // the bytes written after it stay unambiguous.
                byte[] content = (attachment == null || attachment.GetContent() == null) ? new byte[0] : attachment.GetContent();
                writer.Write(content.Length);
                writer.Write(content);
                writer.Flush();
                // FlushFinalBlock completes the hash, and sha.Hash cannot be read before it. The
                // writer must be flushed first so that no buffered bytes are left out.
                cs.FlushFinalBlock();
                var sb = new StringBuilder(sha.Hash.Length * 2);
                foreach (byte b in sha.Hash) sb.Append(b.ToString(StringTable.GetString027()));
                return sb.ToString();
            }
        }

        /// <summary>
        /// If the fingerprint matches the cached one, the stored ID and timestamp are returned;
        /// otherwise a new GUID and the current local time replace them. Sending A (ID X),
        /// resending A (X again), then B (Y) and A once more gives A a new ID.
        /// </summary>
        static void GetOrCreateRequestId(string fingerprint, out string requestId, out string sentAt)
        {
            lock (CacheLock)
            {
                if (!string.Equals(cachedFingerprint, fingerprint, StringComparison.Ordinal))
                {
                    cachedFingerprint = fingerprint;
                    cachedRequestId = Guid.NewGuid().ToString(StringTable.GetString028());
                    cachedTimestamp  = DateTimeOffset.Now.ToString(StringTable.GetString029());
                }
                requestId = cachedRequestId;
                sentAt = cachedTimestamp;
            }
        }

        static void ClearCache(string fingerprint)
        {
            // Clears only when the cached fingerprint still matches, so a concurrent send of
            // different content that already replaced the entry keeps its ID.
            lock (CacheLock) { if (string.Equals(cachedFingerprint, fingerprint, StringComparison.Ordinal)) { cachedFingerprint = null; cachedRequestId = null; cachedTimestamp = null; } }
        }

        static string ComputeSignature(string timestamp, string nonce, byte[] body)
        {
            // The signed message is timestamp, separator, nonce, separator, then the exact body
            // bytes; the receiver must rebuild it in the same order with the same key.
            byte[] prefix = Utf8.GetBytes(timestamp + StringTable.GetString026() + nonce + StringTable.GetString026());
            byte[] combined = new byte[prefix.Length + body.Length];
            Buffer.BlockCopy(prefix, 0, combined, 0, prefix.Length);
            Buffer.BlockCopy(body, 0, combined, prefix.Length, body.Length);
            // The key is the UTF-8 bytes of the HMAC secret from AppInfo, and the result is the
            // per-byte table formatting of the hash.
            using (var hmac = new HMACSHA256(Utf8.GetBytes(AppInfo.GetHmacKey())))
            {
                byte[] hash = hmac.ComputeHash(combined);
                var sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash) sb.Append(b.ToString(StringTable.GetString027()));
                return sb.ToString();
            }
        }

        static string Serialize(TicketRequest request)
        {
            using (var ms = new MemoryStream())
            {
                // JSON key names and their order come from the DataMember attributes on
                // TicketRequest, not from the property names.
                new DataContractJsonSerializer(typeof(TicketRequest)).WriteObject(ms, request);
                return Utf8.GetString(ms.ToArray());
            }
        }

        static TicketResponse ParseResponse(string responseText)
        {
            // An empty or unparsable body yields null, which BuildResult treats as a failure with
            // no server message.
            if (string.IsNullOrWhiteSpace(responseText)) return null;
            try
            {
                using (var ms = new MemoryStream(Utf8.GetBytes(responseText)))
                    return (TicketResponse)new DataContractJsonSerializer(typeof(TicketResponse)).ReadObject(ms);
            }
            catch (Exception) { return null; }
        }

        static string Clean(string value)
        {
            // Null-safe trim used for every outgoing text field and again when fingerprinting.
            return value == null ? string.Empty : value.Trim();
        }

        /// <summary>
        /// Environment lookups fall back to empty strings, so a failure here does not stop the
        /// ticket from being built.
        /// </summary>
        static string GetMachineName() { try { return Environment.MachineName; } catch (Exception) { return string.Empty; } }
        static string GetUserName() { try { return Environment.UserName; } catch (Exception) { return string.Empty; } }

        /// <summary>
        /// Walks down the InnerException chain to the last one; ex must not be null.
        /// </summary>
        static string GetInnermostMessage(Exception ex) { while (ex.InnerException != null) ex = ex.InnerException; return ex.Message; }
    }
}
