/*
 * Data contracts for the studio configuration and for the ticket request and response exchanged
 * with the server as JSON. The DataMember names, not the property names, form the JSON keys.
 * StudioConfig also reports whether all contact fields are filled and can copy itself;
 * TicketResponse decides success from its esito field.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SelvoLia.Models
{
    [DataContract]
    public class StudioConfig
    {
        /// <summary>
        /// The constructor sets this to 1 for newly created configurations.
        /// </summary>
        [DataMember(Name = "config_version", Order = 0)]
        public int ConfigVersion { get; set; }
        [DataMember(Name = "studio", Order = 1)]
        public string Studio { get; set; }
        [DataMember(Name = "partita_iva", Order = 2)]
        public string PartitaIva { get; set; }
        [DataMember(Name = "telefono", Order = 3)]
        public string Telefono { get; set; }
        [DataMember(Name = "referente", Order = 4)]
        public string Referente { get; set; }
        [DataMember(Name = "email", Order = 5)]
        public string Email { get; set; }

        /// <summary>
        /// Deserialization with DataContractJsonSerializer does not run this constructor, so a
        /// loaded configuration that lacks a member keeps null or 0 there instead of these
        /// defaults.
        /// </summary>
        public StudioConfig()
        {
            ConfigVersion = 1;
            Studio = PartitaIva = Telefono = Referente = Email = string.Empty;
        }

        public bool IsComplete
        {
            get
            {
                // Whitespace-only values count as missing, and any one of the five being empty
                // makes the configuration incomplete.
                return !string.IsNullOrWhiteSpace(Studio)
                    && !string.IsNullOrWhiteSpace(PartitaIva)
                    && !string.IsNullOrWhiteSpace(Telefono)
                    && !string.IsNullOrWhiteSpace(Referente)
                    && !string.IsNullOrWhiteSpace(Email);
            }
        }

        /// <summary>
        /// Copies each field into a new instance; strings are immutable, so changing the copy never
        /// affects the original.
        /// </summary>
        public StudioConfig Clone()
        {
            return new StudioConfig
            {
                ConfigVersion = ConfigVersion,
                Studio = Studio,
                PartitaIva = PartitaIva,
                Telefono = Telefono,
                Referente = Referente,
                Email = Email
            };
        }
    }

    /// <summary>
    /// Built by TicketSender.SendTicketAsync. request_id and inviato_il stay null until it fills
    /// them from the request-ID cache, and the Order values fix the key order in the serialized
    /// body.
    /// </summary>
    [DataContract]
    public class TicketRequest
    {
        [DataMember(Name = "studio", Order = 0)]
        public string Studio { get; set; }
        [DataMember(Name = "partita_iva", Order = 1)]
        public string PartitaIva { get; set; }
        [DataMember(Name = "telefono", Order = 2)]
        public string Telefono { get; set; }
        [DataMember(Name = "referente", Order = 3)]
        public string Referente { get; set; }
        [DataMember(Name = "email", Order = 4)]
        public string Email { get; set; }
        [DataMember(Name = "testo", Order = 5)]
        public string Testo { get; set; }
        [DataMember(Name = "app_version", Order = 6)]
        public string AppVersion { get; set; }
        [DataMember(Name = "inviato_il", Order = 7)]
        public string InviatoIl { get; set; }
        [DataMember(Name = "pc", Order = 8)]
        public string Pc { get; set; }
        [DataMember(Name = "utente_windows", Order = 9)]
        public string UtenteWindows { get; set; }
        [DataMember(Name = "allegato_nome", Order = 10)]
        public string AllegatoNome { get; set; }
        [DataMember(Name = "allegato_mime", Order = 11)]
        public string AllegatoMime { get; set; }
        [DataMember(Name = "allegato_base64", Order = 12)]
        public string AllegatoBase64 { get; set; }
        [DataMember(Name = "request_id", Order = 13)]
        public string RequestId { get; set; }
    }

    [DataContract]
    public class TicketResponse
    {
        /// <summary>
        /// Only esito decides success; messaggio is shown on failure and ticket_id on success.
        /// </summary>
        [DataMember(Name = "esito", Order = 0)]
        public string Esito { get; set; }
        [DataMember(Name = "messaggio", Order = 1)]
        public string Messaggio { get; set; }
        [DataMember(Name = "ticket_id", Order = 2)]
        public string TicketId { get; set; }

        public bool IsOk
        {
            get
            {
                // Case-insensitive match against a table string, so a null or absent esito is
                // never ok.
                return string.Equals(Esito, StringResources.StringTable.GetString034(), StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
