/*
 * Sends tickets with TicketSender.SendTicketAsync to the address in AppInfo's settings. What
 * answers there is either a Python stub server started for the test, a bare HttpListener, or
 * nothing. Results are read from TicketResult. With the stub, they are also read from its store,
 * which holds one folder per ticket named by the request id, containing ticket.json and the
 * attachment file. The retry test captures a request id from a 503 answer and then checks that the
 * stub receives the same id on the resend.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using App.Tickets;
using SelvoLia.Models;
using Xunit;

namespace TicketClient.Tests
{
    /// <summary>
    /// Sends tickets to the address in the program's settings, where each test starts the ticket
    /// server stand-in from stubs/, a listener of its own, or nothing.
    /// </summary>
    public class TicketSenderTests
    {
        /// <summary>
        /// A complete studio record shared by every test. Its tax code is one that
        /// InputValidatorTests accepts.
        /// </summary>
        static readonly StudioConfig Studio = new StudioConfig { Studio = "Studio Rossi", PartitaIva = "12345678903", Telefono = "021234567", Referente = "Mario Rossi", Email = "mario@example.com" };

        /// <summary>
        /// Sets only name, type and content, so ImageProcessor's checks and the size field are
        /// bypassed.
        /// </summary>
        static Attachment Image(params byte[] content)
        {
            var attachment = new Attachment();
            attachment.SetFileName("shot.png");
            attachment.SetMimeType("image/png");
            attachment.SetContent(content);
            return attachment;
        }

        /// <summary>
        /// Deserializes with the same data contract, from a stored ticket.json or from a live
        /// request body.
        /// </summary>
        static TicketRequest Read(Stream json)
        {
            return (TicketRequest)new DataContractJsonSerializer(typeof(TicketRequest)).ReadObject(json);
        }

        [Fact]
        public async Task SentTicketComesBackWithItsIdAndTheServerHoldsIt()
        {
            using (var server = new StubServer())
            {
                // The text is sent padded with spaces. The stored Testo has none, so the sender
                // trims it.
                TicketResult result = await TicketSender.SendTicketAsync(Studio, " La stampante non risponde ", Image(1, 2, 3));

                Assert.True(result.GetIsSuccess());
                // Assert.Single fails unless exactly one ticket folder exists.
                string folder = Assert.Single(Directory.GetDirectories(server.Store));
                TicketRequest stored = Read(File.OpenRead(Path.Combine(folder, "ticket.json")));
                // Each stub starts with a fresh store, so ids count up from T000001.
                Assert.Equal("T000001", result.GetTicketId());
                Assert.Equal("Studio Rossi", stored.Studio);
                Assert.Equal("La stampante non risponde", stored.Testo);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, "shot.png")));

                // Once confirmed, the same content again is a new ticket.
                result = await TicketSender.SendTicketAsync(Studio, " La stampante non risponde ", Image(1, 2, 3));
                Assert.Equal("T000002", result.GetTicketId());
            }
        }

        [Fact]
        public async Task RefusedRequestReportsTheHttpStatus()
        {
            // The stub is started with an API key other than the one in the settings. The sender
            // must report the 401 status it receives.
            using (new StubServer("another-key"))
            {
                TicketResult result = await TicketSender.SendTicketAsync(Studio, "refused", null);

                Assert.False(result.GetIsSuccess());
                Assert.Equal(401, result.GetStatusCode());
            }
        }

        [Fact]
        public async Task UnreachableServerReportsAFailure()
        {
            // Nothing listens here, so the failure has no HTTP status and the status code stays
            // null.
            TicketResult result = await TicketSender.SendTicketAsync(Studio, "nobody listens", null);

            Assert.False(result.GetIsSuccess());
            Assert.Null(result.GetStatusCode());
        }

        [Fact]
        public async Task RetryAfterAFailureCarriesTheSameRequestId()
        {
            string failedRequestId;
            var listener = new HttpListener();
            // Listens on the configured scheme, host and port at the root path, which catches the
            // sender's request whatever its path.
            listener.Prefixes.Add(new Uri(AppInfo.GetTicketServerUrl()).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            try
            {
                // The send is not awaited yet, because it must be in flight while the listener
                // takes its request.
                Task<TicketResult> sending = TicketSender.SendTicketAsync(Studio, "retry", Image(7));
                HttpListenerContext context = await listener.GetContextAsync();
                // The id is read from the body before the 503 answer is sent.
                failedRequestId = Read(context.Request.InputStream).RequestId;
                context.Response.StatusCode = 503;
                context.Response.Close();
                Assert.Equal(503, (await sending).GetStatusCode());
            }
            finally { listener.Close(); }

            using (var server = new StubServer())
            {
                // Resends the same studio, text and attachment. The stub's only folder must carry
                // the id from the failed attempt.
                Assert.True((await TicketSender.SendTicketAsync(Studio, "retry", Image(7))).GetIsSuccess());
                string folder = Assert.Single(Directory.GetDirectories(server.Store));
                Assert.Equal(failedRequestId, Path.GetFileName(folder));
            }
        }

        /// <summary>The ticket server stand-in, started for one test with a store of its own.</summary>
        sealed class StubServer : IDisposable
        {
            public readonly string Store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            readonly Process process;

            public StubServer(string apiKey = null)
            {
                // The script sits in stubs/, five folders above the test output folder. It gets
                // its own store and, when given, an API key.
                string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "ticket_server.py");
                process = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" --store \"" + Store + "\"" + (apiKey == null ? "" : " --api-key " + apiKey))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                });
                // The stand-in prints its one line once it listens.
                process.StandardOutput.ReadLine();
            }

            /// <summary>
            /// Waits for the killed process to exit before the store folder is deleted.
            /// </summary>
            public void Dispose()
            {
                process.Kill();
                process.WaitForExit();
                Directory.Delete(Store, true);
            }
        }
    }
}
