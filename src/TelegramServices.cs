/*
 * Sends a text message with an HTTP GET to a Telegram URL. The URL comes from the UrlTelegram app
 * setting, with a built-in fallback. Sending happens as soon as a TelegramServices object is
 * constructed, and the reply body is written to the console.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Configuration;

namespace Alpha.Advanced.Ratificacion.Services {
    public class TelegramServices {
        private string URL_TELEGRAM = WebConfigurationManager.AppSettings["UrlTelegram"] ?? "https://api.telegram.org/bot<BOT_TOKEN>/sendMessage?chat_id=<CHAT_ID>";
        /// <summary>
        /// Construction blocks until the reply is read, and any web or I/O error propagates out of
        /// the constructor.
        /// </summary>
        public TelegramServices(string mensaje) {
            enviarMensaje(mensaje);
        }
        private void enviarMensaje(string mensaje) {
            try {
                string mensajeWeb = HttpUtility.UrlEncode(mensaje);
                // The message is URL-encoded and joined with an ampersand, so the base URL must
                // already contain a query string.
                string url = URL_TELEGRAM + "&text=" + mensajeWeb;

                HttpWebRequest wrGETURL;
                wrGETURL = (HttpWebRequest)WebRequest.Create(url);
                wrGETURL.Method = "GET";

                using (HttpWebResponse response = (HttpWebResponse)wrGETURL.GetResponse()) {
                    using (Stream stream = response.GetResponseStream()) {
                        using (StreamReader reader = new StreamReader(stream)) {
                            // Leo los bytes
                            string Out = reader.ReadToEnd();
                            Console.WriteLine(Out);
                        }
                    }
                }
            }
            catch (Exception) {
                throw;
            }
        }
        public string mensaje { get; set; }
    }
}
