/*
 * Calls an HTTP service whose base URL comes from the UrlKitRegistro app setting, and maps its
 * JSON replies onto the two response classes. Each method builds a query-string URL, downloads the
 * body synchronously with a fresh WebClient, and deserializes it with Newtonsoft.Json. Errors
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Configuration;
using Alpha.Advanced.Ratificacion.Entidades;
using Newtonsoft.Json;


namespace Alpha.Advanced.Ratificacion.Services
{
    /// <summary>
    /// Unlike KitResgisto, responseObject here is bound as a string-to-string map rather than a
    /// single string.
    /// </summary>
    public class KitRegistroOperadores
    {
        public int statusCode { get; set; }
        public string apiMessage { get; set; }
        public Dictionary<string, string> responseObject { get; set; }
    }



    public class KitResgisto
    {
        public int statusCode { get; set; }
        public string apiMessage{ get; set; }
        public string responseObject { get; set; }

    }

    public class ApiServiceKitRegistro
    {
        /// <summary>
        /// The literal default is used only when the setting key is absent; an empty configured
        /// value is kept.
        /// </summary>
        private string URL_KIT_REGISTRO = WebConfigurationManager.AppSettings["UrlKitRegistro"] ?? "http://192.168.2.91:4000";

        public KitRegistroOperadores GetJsonOperadoresComboKit(String CuitLogin, string UserId)
        {
            // CuitLogin is URL-encoded so characters such as spaces or ampersands cannot split the
            // query string.
            string URL = URL_KIT_REGISTRO + "/Login/GetOperadoresComboKit?CuitLogin=" + WebUtility.UrlEncode(CuitLogin) + "&CuitDespa=&UserId=2222&w10=true";

            try
            {
                using (WebClient wc = new WebClient())
                {
                    // DownloadString blocks until the whole body arrives and throws WebException
                    // on a non-success status, so deserialization is skipped.
                    var jsonData = wc.DownloadString(URL);

                    KitRegistroOperadores objKitRegistroOp = Newtonsoft.Json.JsonConvert.DeserializeObject<KitRegistroOperadores>(jsonData);



                    return objKitRegistroOp;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }



        public KitResgisto GetJsonSignToken(String CuitLogin, string CuitDespa, string UserId)
        {
            string URL = URL_KIT_REGISTRO + "/Login/KitMariaRegistro?CuitLogin=" + WebUtility.UrlEncode(CuitLogin) + "&CuitDespa=" + WebUtility.UrlEncode(CuitDespa) + "&UserId=" + WebUtility.UrlEncode(UserId) + "&w10=true";
            try
            {

                using (WebClient wc = new WebClient())
                {

                    var jsonData = wc.DownloadString(URL);

                    // Newtonsoft matches JSON keys to these properties case-insensitively by
                    // default.
                    KitResgisto objKitRegistroOp = Newtonsoft.Json.JsonConvert.DeserializeObject<KitResgisto>(jsonData);



                    return objKitRegistroOp;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }



        }

    }
}
