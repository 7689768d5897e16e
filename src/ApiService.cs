/*
 * Wraps JSON-over-HTTP calls to two backends whose base addresses come from the UrlApi and
 * UrlApiAdv application settings. Nearly every method takes the same path: fill a parameter
 * object, serialize it as indented JSON, POST the UTF-8 bytes through a fresh WebClient with a
 * Bearer token, decode the reply as UTF-8, deserialize it with a camel-case contract resolver,
 * then reduce its status to a string, bool, dictionary or object. ObtenerTokenApiZaltano and
 * ObtenerTokenApiZaltano2 post credentials to the URL_API login endpoint with no Authorization
 * header and return text built from the access token. The other methods take a token argument and
 * send it as the Bearer value. The remaining URL_API calls are GETs, and GetAduanas sends no
 * token.
 */
using Alpha.Advanced.Ratificacion.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Web.Configuration;

namespace Alpha.Advanced.Ratificacion.Services
{
    public class ApiService
    {

        private string SERVER_HTTP = "http://192.168.2.91:8084";
        /// <summary>
        /// Read each time an ApiService is created. The built-in default applies only when the
        /// UrlApi key is absent, because ?? replaces null only, so an empty setting is kept as is.
        /// Paths such as /mongo/api/... are appended directly, so a setting that ends in a slash
        /// produces a doubled slash in every URL.
        /// </summary>
        private string URL_API = WebConfigurationManager.AppSettings["UrlApi"] ?? "https://api.despachos.example";
        /// <summary>
        /// Base address for every /Ratificacion, /KitMaria and /ConsultaConstacia call. The same
        /// fallback rule as URL_API applies: the default is used only when the UrlApiAdv key is
        /// missing.
        /// </summary>
        private string URL_API_ADV = WebConfigurationManager.AppSettings["UrlApiAdv"] ?? "https://apiadv.despachos.example";

        /// <summary>
        /// Maps the two handled services to display labels. Any other ServicioAutoLogin value
        /// yields an empty string rather than an error, so a caller gets no signal that a value is
        /// unmapped.
        /// </summary>
        public string GetServicioNombre(ServicioAutoLogin servicio)
        {
            if (servicio == ServicioAutoLogin.KIT_MARIA_REG_W10)
            {
                return "Kit Maria (Registro)";
            }
            else if (servicio == ServicioAutoLogin.KIT_MARIA_OFIC_W10)
            {
                return "Kit Maria (Oficialización)";
            }
            else
                return "";
        }

        /// <summary>
        /// Maps a service to the application code that VerificarDelegacionKitMaria sends as
        /// NombreAplicacion through GetApp. Every value other than the two handled ones falls
        /// through to the literal code "cualquiera".
        /// </summary>
        public string GetServicioCodigo(ServicioAutoLogin servicio)
        {
            if (servicio == ServicioAutoLogin.KIT_MARIA_REG_W10)
            {
                return "kitmariaregw10";
            }
            else if (servicio == ServicioAutoLogin.KIT_MARIA_OFIC_W10)
            {
                return "kitmariaoficw10";
            }
            else
                return "cualquiera";
        }


        public string ObtenerTokenApiZaltano(string usuario, string password)
        {
            //Creamos nuestro Request 

            paramsLogin param = new paramsLogin();

            param.UserName = usuario;
            param.Password = password;
            // Set to empty strings so they serialize as "" rather than null in the login body.
            param.cuitDespachante = "";
            param.aduana = "";

            // Indented formatting only adds whitespace to the body; the JSON values the server
            // receives are the same.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API + "/mongo/api/Account/Login";
            // Logs only the target URL. The body, which holds the password, is not logged here.
            Logger.Info(_url);
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";
            string token = "";
            

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            // Built before the try so the same settings decode both the success body and the 4xx
            // error body in the catch.
            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                try
                {
                    // UploadData throws WebException for non-success HTTP statuses as well as for
                    // transport failures, and that is what routes every error into the catch
                    // below.
                    resultado = client.UploadData(_url, _method, dataStream);

                    string result = System.Text.Encoding.UTF8.GetString(resultado);

                    Rtalogin respuesta = JsonConvert.DeserializeObject<Rtalogin>(result, deserializeSettings);

                    // If the body deserializes to null, for example a literal null, reading
                    // AccessToken throws NullReferenceException. The WebException catch does not
                    // handle that exception, so it reaches the caller.
                    token = respuesta.AccessToken;
                }
                catch (WebException ex)
                {
                    Logger.Error("Error ObtenerTokenApiZaltano");
                    Logger.Error(ex.Message);

                    // Only HTTP failures carry an HttpWebResponse. For any other failure the
                    // as-cast gives null, and the bare throw keeps the original stack trace.
                    var resp = ex.Response as HttpWebResponse;
                    if (resp == null) throw;
                    int statusCode = (int)resp.StatusCode;
                    // A failure with no response, such as a refused connection, is rethrown as it
                    // is. A 4xx response does not throw. The method returns "ERROR: " plus the server
                    // message, so callers must check that prefix before using the value as a
                    // token. A 5xx response is logged and rethrown. Any other status leaves the
                    // token empty.
                    if (statusCode >= 400 && statusCode < 500)
                    {
                        using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                        {
                            string responseBody = sr.ReadToEnd();
                            errorPost postResponseError = JsonConvert.DeserializeObject<errorPost>(responseBody, deserializeSettings);
                            // A body that is not JSON makes DeserializeObject throw before this
                            // line. An empty body yields null, so reading Message throws instead
                            // of producing the ERROR string.
                            token = "ERROR: " + postResponseError.Message;
                        }
                        
                    }
                    else if (statusCode >= 500)
                    {
                        using (var sr = new StreamReader(ex.Response.GetResponseStream()))
                        {
                            var responseBody = sr.ReadToEnd();

                            // The 5xx body is only logged, not parsed, before the original
                            // exception is rethrown.
                            Logger.Error("body");
                            Logger.Error(responseBody);

                            throw ex;
                        }
                    }
                }
            }
            return token;
        }

        /// <summary>
        /// Posts the CUIT to GetSessionInfo on the advanced API with the Bearer token and returns
        /// the deserialized respSesionAFIP. HTTP errors surface as WebException from UploadData and
        /// are rethrown by the catch. A literal null body yields a null result, which
        /// GetSessionInfoRawParsed checks for.
        /// </summary>
        public respSesionAFIP GetSessionInfo(string token, string cuit)
        {

            try
            {
                paramSesionAFIP _param = new paramSesionAFIP();
                _param.Cuit = cuit;

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(_param, Newtonsoft.Json.Formatting.Indented);
                string _url = URL_API_ADV + "/Ratificacion/GetSessionInfo";
                string _postData = json;
                string _contentType = "application/json";
                string _method = "POST";

                byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
                byte[] resultado;
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = _contentType;
                    // The token is sent exactly as given after "Bearer ". A value such as an
                    // "ERROR: ..." string from ObtenerTokenApiZaltano would be sent unchanged and
                    // rejected by the server rather than here.
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                    resultado = client.UploadData(_url, _method, dataStream);
                }

                // The body is decoded as UTF-8 whatever charset the response headers declare.
                string result = System.Text.Encoding.UTF8.GetString(resultado);


                JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
                deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

                respSesionAFIP rta = JsonConvert.DeserializeObject<respSesionAFIP>(result, deserializeSettings);

                return rta;

            }
            catch (Exception e)
            {
                throw e;
            }


        }

        /// <summary>
        /// Builds on GetSessionInfo and re-parses its RawApiResponse string into
        /// ApiServicesGetInfoResponseRaw. Returns null when the response is null or when the status
        /// is anything but "200". Exceptions from GetSessionInfo pass straight through.
        /// </summary>
        public ApiServicesGetInfoResponseRaw GetSessionInfoRawParsed(string token, string cuit)
        {

            respSesionAFIP rta = GetSessionInfo(token,cuit);
            if(rta != null)
            {
                // StatusCode is a string in this response type, so it is compared with "200" as
                // text. A null ParsedResponse throws NullReferenceException here.
                if(rta.ParsedResponse.StatusCode == "200")
                {
                    // This second parse uses default serializer settings, not the camel-case
                    // resolver applied to the outer envelope.
                    ApiServicesGetInfoResponseRaw r = JsonConvert.DeserializeObject<ApiServicesGetInfoResponseRaw>(rta.RawApiResponse);
                    return r;
                }
            }

            return null;
            

        }

        /// <summary>
        /// Sends the same body to the same GetSessionInfo endpoint as GetSessionInfo and
        /// deserializes into the same type, so both methods give the same result for the same token
        /// and CUIT.
        /// </summary>
        public respSesionAFIP VerificarSesionAFIP(string token, string cuit)
        {

            try
            {
                paramSesionAFIP _param = new paramSesionAFIP();
                _param.Cuit = cuit;

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(_param, Newtonsoft.Json.Formatting.Indented);
                string _url = URL_API_ADV + "/Ratificacion/GetSessionInfo";
                string _postData = json;
                string _contentType = "application/json";
                string _method = "POST";

                byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
                byte[] resultado;
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = _contentType;
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                    resultado = client.UploadData(_url, _method, dataStream);
                }

                string result = System.Text.Encoding.UTF8.GetString(resultado);


                JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
                deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

                respSesionAFIP rta = JsonConvert.DeserializeObject<respSesionAFIP>(result, deserializeSettings);

                return rta;

            }
            catch (Exception e)
            {
                throw e;
            }


        }

        /// <summary>
        /// Asks GetApp for the service's application code with KillOnFail false. Reports delegation
        /// as true only when the reply's StatusCode is the string "200". A service outside the two
        /// mapped ones is checked under the code "cualquiera". Transport and HTTP errors propagate
        /// from GetApp as exceptions rather than as false.
        /// </summary>
        public bool VerificarDelegacionKitMaria(string token, string cuit,ServicioAutoLogin servicio)
        {
            respLoginAFIP rta = GetApp(token, cuit, GetServicioCodigo(servicio), false);
            if (rta.ParsedResponse.StatusCode == "200")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Fetches the person's data through GetConsultaConstaciaDatos and joins surname and given
        /// names with a space. A null response makes the first property access throw. When both
        /// fields are null, the result is a single space.
        /// </summary>
        public string GetNombreApellidoByCuit(string accessToken, string cuit)
        {
           var respuesta= GetConsultaConstaciaDatos(accessToken, cuit);
            string apellido = "";
            // Strips quotes, backslashes, the lowercase word apellido and colons, in that order.
            // For example, "apellido":"GOMEZ" becomes apellido:GOMEZ, then :GOMEZ, then GOMEZ.
            // String.Replace is ordinal and case-sensitive, so uppercase APELLIDO stays, while the
            // lowercase word is removed wherever it appears in the value.
            if (respuesta.Apellido != null)
                apellido = respuesta.Apellido.Replace("\"", "").Replace("\\", "").Replace("apellido", "").Replace(":", "");
            else
                apellido = "";
            string nombre = "";
            // Applies the same cleanup with the word nombre. Because the match is a plain
            // substring, a key written as nombres leaves a stray s: "nombres":"ANA" becomes
            // nombres:ANA, then s:ANA, then sANA.
            if (respuesta.Nombres != null)
                nombre = respuesta.Nombres.Replace("\"", "").Replace("\\", "").Replace("nombre", "").Replace(":", "");
            else
                nombre = "";
            // Both parts are kept even when empty, so a missing surname gives a leading space, as
            // in " ANA".
            return apellido + " " + nombre;           
        }

        /// <summary>
        /// Posts the CUIT as idPersona to ConsultaConstacia/getDatos and returns the deserialized
        /// reply without checking any status. HTTP errors arrive as WebException from UploadData.
        /// </summary>
        public RespConsultaConstaciaDatos GetConsultaConstaciaDatos(string accessToken, string cuit)
        {
            ConsultaConstaciaDatos param = new ConsultaConstaciaDatos();
            param.idPersona = cuit;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/ConsultaConstacia/getDatos";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            RespConsultaConstaciaDatos rta = JsonConvert.DeserializeObject<RespConsultaConstaciaDatos>(result, deserializeSettings);
            return rta;
        }


        /// <summary>
        /// Posts a GetApp request for the named application on the given CUIT and returns the
        /// respLoginAFIP as parsed. Status checks are left to callers such as
        /// VerificarDelegacionKitMaria. KillOnFail goes into the body unchanged, with false as its
        /// default.
        /// </summary>
        public respLoginAFIP GetApp(string accessToken, string cuit, string nombreApp, bool KillOnFail = false)
        {
            ParamGetApp param = new ParamGetApp();
            param.Cuit = cuit;
            // Password and Token are sent as empty strings, not null, so the body always carries
            // those keys with "" values.
            param.Password = "";
            param.Token = "";
            param.NombreAplicacion = nombreApp;
            param.KillOnFail = KillOnFail;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/Ratificacion/GetApp";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            respLoginAFIP rta = JsonConvert.DeserializeObject<respLoginAFIP>(result, deserializeSettings);

            return rta;
        }

        /// <summary>
        /// Posts the login and reduces the reply to a string. The result is ResponseObject.Message
        /// when a ResponseObject is present, "OK" when there is none but ApiMessage starts with
        /// "Already have a", and an exception carrying ApiMessage otherwise. The token parameter
        /// defaults to "", which serializes as an empty string; IniciarSesionAFIPv2 defaults it to
        /// null.
        /// </summary>
        public string IniciarSesionAFIP(string accessToken, string cuit, string password, string token="", string captcha = null)
        {

            ParamLoginAFIP param = new ParamLoginAFIP();
            param.Cuit = cuit;
            param.Password = password;
            param.Token = token;
            param.Captcha = captcha;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/Ratificacion/Login";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            respLoginAFIP rta = JsonConvert.DeserializeObject<respLoginAFIP>(result, deserializeSettings);

            // A missing ResponseObject counts as failure unless the message reports an existing
            // session, which counts as success. StartsWith here is case- and culture-sensitive. A
            // null ApiMessage throws NullReferenceException rather than the descriptive exception.
            if (rta.ParsedResponse.ResponseObject == null)
            {
                if (rta.ParsedResponse.ApiMessage.StartsWith("Already have a"))
                {
                    return "OK";
                }
                else
                    throw new Exception("Error al Iniciar Sesion en AFIP\n\n" + rta.ParsedResponse.ApiMessage);
            }

            // Whatever Message the server placed in ResponseObject is returned as is. Callers
            // therefore compare the text itself; receiving a string does not by itself mean
            // success.
            return rta.ParsedResponse.ResponseObject.Message;
        }

        /// <summary>
        /// Asks the server to drop the session for cuitLogin. Returns true only when
        /// ParsedResponse.StatusCode equals the integer 200; any other parsed status gives false.
        /// HTTP failures throw from UploadData instead of returning false.
        /// </summary>
        public bool RemoveSession(string accessToken, string cuitLogin)
        {
            ParamRemove param = new ParamRemove();
            param.CuitLogin = cuitLogin;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/Ratificacion/RemoveSessionByCuit";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);

            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            ResponseRemove respLogins = JsonConvert.DeserializeObject<ResponseRemove>(result, deserializeSettings);


            return (respLogins.ParsedResponse.StatusCode == 200);
        }


        /// <summary>
        /// Sends the same request as IniciarSesionAFIP but returns the full respLoginAFIP
        /// uninterpreted, so the caller decides how to treat a missing ResponseObject or an
        /// existing-session message. The null token default serializes as JSON null rather than "".
        /// </summary>
        public respLoginAFIP IniciarSesionAFIPv2(string accessToken, string cuit, string password, string token =null, string captcha = null)
        {

            ParamLoginAFIP param = new ParamLoginAFIP();
            param.Cuit = cuit;
            param.Password = password;
            param.Token = token;
            param.Captcha = captcha;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/Ratificacion/Login";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            respLoginAFIP rta = JsonConvert.DeserializeObject<respLoginAFIP>(result, deserializeSettings);
            return rta;
        }


        /// <summary>
        /// Asks whether the CUIT can ratify under the session opened for cuitSesionAFIP. Returns a
        /// RespCanRatificar whose mensaje is either "OK" or "ERROR - " plus the server message.
        /// When the server requires a company and agent choice, the lists are filled from its combo
        /// dictionaries, so callers check the mensaje prefix before reading them.
        /// </summary>
        public RespCanRatificar CanRatificar(string token, string cuitSesionAFIP, string cuit)
        {
            paramRatificacion param = new paramRatificacion();
            param.CuitLogin = cuitSesionAFIP;
            param.CuitDespa = cuit;
            // Only CuitLogin and CuitDespa carry data for this check. The declaration fields stay
            // empty here, while RatificarOperacion fills the same paramRatificacion type from a
            // declaration number.
            param.PassLogin = "";
            param.Anio = "";
            param.Aduana = "";
            param.TipoDeclaracion = "";
            param.Secuencia = "";
            param.DigitoVerificador = "";
            param.ResultMessage = "";

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/Ratificacion/CanRatificarDespacho";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            RespCanRatificar resultado_ = new RespCanRatificar();

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            respCanRatificacion rta = JsonConvert.DeserializeObject<respCanRatificacion>(result, deserializeSettings);

            // The error text comes from the top-level ResultMessage, not from
            // CanRatificarResultado. A null CanRatificarResultado throws NullReferenceException at
            // this check.
            if (! rta.CanRatificarResultado.WasSuccessful)
            {
                TelegramServices tele = new TelegramServices(rta.ResultMessage);

                resultado_.mensaje = "ERROR - " + rta.ResultMessage;

                return resultado_;
            }

            if (rta.CanRatificarResultado.RequiresPostComboAgente)
            {
                // Empresa => Codigo
                foreach (KeyValuePair<string, string> p in rta.CanRatificarResultado.ComboEmpresaValues)
                {
                    // The dictionary value is the first constructor argument and the key the
                    // second. Swapping them would change which text the Empresa holds in each
                    // position.
                    resultado_.ListaEmpresas.Add(new Empresa(p.Value, p.Key));
                }

                // Agente => Codigo
                foreach (KeyValuePair<string, string> p in rta.CanRatificarResultado.ComboAgenteValues)
                {
                    // Agents are built the same way, value first and key second. A null
                    // ComboEmpresaValues or ComboAgenteValues makes its foreach throw.
                    resultado_.ListaAgentes.Add(new agente(p.Value, p.Key));
                }

                resultado_.mensaje = "OK";
            }
            else
            {
                // Without a combo requirement, the lists are left as RespCanRatificar constructed
                // them, and the result is still "OK".
                resultado_.mensaje = "OK";
            }

            return resultado_;
        }


        /// <summary>
        /// Posts an auto-login for the service and integer role and returns the ResponseObject text
        /// when ParsedResponse.StatusCode is 200. A non-200 status becomes an exception carrying
        /// ApiMessage. An HTTP error with a readable body becomes an exception whose message holds
        /// the status and body, with the WebException kept as inner exception.
        /// </summary>
        public string AutoLoginKitMariaRegistro(string accessToken, string CuitLogin, string CuitDespa, ServicioAutoLogin servicio, int rol)
        {
            try
            {
                paramAutoLoginKitMariaRegistro param = new paramAutoLoginKitMariaRegistro();
                param.CuitLogin = CuitLogin;
                param.CuitDespa = CuitDespa;
                param.UserId = "AutoLogin";
                param.Servicio = servicio;
                param.Rol = rol;

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
                // The serialized body, with both CUITs, the service and the role, is written to
                // standard output on every call.
                Console.WriteLine(json);

                string _url = URL_API_ADV + "/KitMaria/AutoLoginKitMariaRegistro";
                string _postData = json;
                string _contentType = "application/json";
                string _method = "POST";

                byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
                byte[] resultado;
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = _contentType;
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                    resultado = client.UploadData(_url, _method, dataStream);
                }

                string result = System.Text.Encoding.UTF8.GetString(resultado);


                JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
                deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

                ResponseAutoLoginKitMariaRegistro respLogins = JsonConvert.DeserializeObject<ResponseAutoLoginKitMariaRegistro>(result, deserializeSettings);

                if (respLogins.ParsedResponse.StatusCode == 200)
                {
                    return respLogins.ParsedResponse.ResponseObject;
                }
                else
                    throw new Exception("Error en AutoLoginKitMariaRegistro \n\n" + respLogins.ParsedResponse.ApiMessage);

            }
            catch (WebException wex)
            {
                // Intentar leer el cuerpo del error:
                if (wex.Response != null)
                {
                    // The body is read first so it can go into the new exception's message. If
                    // reading it fails, the original WebException is rethrown instead. A failure
                    // with no response skips this block and is rethrown below.
                    string responseBody;
                    try
                    {
                        using (var stream = wex.Response.GetResponseStream())
                        using (var reader = new StreamReader(stream))
                        {
                            responseBody = reader.ReadToEnd();
                        }
                    }
                    catch (Exception) // Fallback si no se puede leer el error JSON
                    {
                        throw wex;
                    }
                    // HttpStatusCode formats as its enum name, so a 400 gives a message like
                    // "Error del Servidor (HTTP BadRequest): " followed by the body. C# does not
                    // send an exception thrown inside one catch block to a sibling catch, so catch
                    // (Exception) below never sees this one.
                    throw new Exception($"Error del Servidor (HTTP {((HttpWebResponse)wex.Response).StatusCode}): {responseBody}", wex);
                }
                throw wex;
            }
            catch (Exception e)
            {
                // Catches the non-200 exception thrown in the try, along with deserialization and
                // other failures, and rethrows the same exception object.
                throw e;
            }


        }

        /// <summary>
        /// Posts to the same AutoLoginKitMariaRegistro endpoint with CuitLogin, CuitDespa, UserId
        /// and Servicio set. It does no WebException translation, so HTTP failures reach the caller
        /// as the raw WebException. Returns ResponseObject on status 200 and throws with ApiMessage
        /// otherwise.
        /// </summary>
        public string AutoLoginKitMariaRegistro(string accessToken, string CuitLogin, string CuitDespa, ServicioAutoLogin servicio, RolAutoLogin rol)
        {
            paramAutoLoginKitMariaRegistro param = new paramAutoLoginKitMariaRegistro();
            param.CuitLogin = CuitLogin;
            param.CuitDespa = CuitDespa;
            param.UserId = "AutoLogin";
            param.Servicio = servicio;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/KitMaria/AutoLoginKitMariaRegistro";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            ResponseAutoLoginKitMariaRegistro respLogins = JsonConvert.DeserializeObject<ResponseAutoLoginKitMariaRegistro>(result, deserializeSettings);

            if (respLogins.ParsedResponse.StatusCode == 200)
            {
                return respLogins.ParsedResponse.ResponseObject;
            }
            else
                throw new Exception("Error en AutoLoginKitMariaRegistro \n\n" + respLogins.ParsedResponse.ApiMessage);

        }

        /// <summary>
        /// Posts a delegated auto-login for CuitLogin with W10 true and the other credential fields
        /// empty. Returns the ResponseObject dictionary on status 200 and throws with ApiMessage on
        /// any other status. The reply is read with the same response type as
        /// AutoLoginGetOperadoresComboKit.
        /// </summary>
        public Dictionary<string, string> AutoLoginKitDelegado(string accessToken, string CuitLogin)
        {
            paramAutoLoginKitDelegado param = new paramAutoLoginKitDelegado();
            param.CuitLogin = CuitLogin;
            param.CuitDespa = "";
            param.Pass = "";
            param.TokenLogin = "";
            param.UserId = "AutoLogin";
            param.W10 = true; 
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/KitMaria/AutoLoginKitDelegado";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            ResponseAutoLoginGetOperadoresComboKit respLogins = JsonConvert.DeserializeObject<ResponseAutoLoginGetOperadoresComboKit>(result, deserializeSettings);

            if(respLogins.ParsedResponse.StatusCode == 200)
            {
                return respLogins.ParsedResponse.ResponseObject;
            }
            else
                throw new Exception("Error en AutoLoginKitDelegado \n\n" + respLogins.ParsedResponse.ApiMessage);

        }

        /// <summary>
        /// Requests the operator dictionary for a service under CuitLogin. Returns ResponseObject
        /// on status 200 and throws with ApiMessage otherwise. The request body is logged through
        /// Logger.Info before sending.
        /// </summary>
        public Dictionary<string, string> AutoLoginGetOperadoresComboKit(string accessToken, string CuitLogin, ServicioAutoLogin servicioAutoLogin)
        {
            paramAutoLoginGetOperadoresComboKit param = new paramAutoLoginGetOperadoresComboKit();
            param.CuitLogin = CuitLogin;
            param.UserId = "AutoLogin";
            param.Servicio = servicioAutoLogin;


            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            Logger.Info(json);
            string _url = URL_API_ADV + "/KitMaria/AutoLoginGetOperadoresComboKit";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            ResponseAutoLoginGetOperadoresComboKit respLogins = JsonConvert.DeserializeObject<ResponseAutoLoginGetOperadoresComboKit>(result, deserializeSettings);

            if (respLogins.ParsedResponse.StatusCode == 200)
            {
                return respLogins.ParsedResponse.ResponseObject;
            }
            else
                throw new Exception("Error en AutoLoginGetOperadoresComboKit \n\n" + respLogins.ParsedResponse.ApiMessage);
        }


        /// <summary>
        /// Splits the declaration number into its parts and posts the ratification with the given
        /// company and agent type. Returns "OK - " plus the server message when ScrapResult is
        /// Success. Otherwise it returns "ERR - " plus the message and the scrap result name, so
        /// callers tell the outcomes apart by prefix.
        /// </summary>
        public string RatificarOperacion(string token, string cuitSesionAFIP, string cuit, string despacho,string cuitEmpresa,string tipoAgente)
        {
            paramRatificacion param = new paramRatificacion();
            param.CuitLogin = cuitSesionAFIP;
            param.PassLogin = "";
            // Fixed positions: characters 0-1 are Anio, 2-4 Aduana, 5-8 TipoDeclaracion, 9-14
            // Secuencia and 15 DigitoVerificador. For example, 24073IC04001234K gives 24, 073,
            // IC04, 001234 and K. A despacho shorter than 16 characters throws
            // ArgumentOutOfRangeException. Characters after position 15 are ignored, and a null
            // despacho throws NullReferenceException.
            param.Anio = despacho.Substring(0, 2);
            param.Aduana = despacho.Substring(2, 3);
            param.TipoDeclaracion = despacho.Substring(5, 4);
            param.Secuencia = despacho.Substring(9, 6);
            param.DigitoVerificador = despacho.Substring(15, 1);
            param.CuitDespa = cuit;
            param.ResultMessage = "";
            param.EmpresaCombo = cuitEmpresa;
            param.TipoAgente = tipoAgente;


            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API_ADV + "/Ratificacion/TryRatificarDespacho";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                resultado = client.UploadData(_url, _method, dataStream);
            }

            string result = System.Text.Encoding.UTF8.GetString(resultado);


            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            respRatificacion rta = JsonConvert.DeserializeObject<respRatificacion>(result, deserializeSettings);

            if (rta.ScrapResult == AfipScrapResultType.Success)
            {
                return "OK - " + rta.ResultMessage;               
            }
            else
            {
                // ScrapResult is appended by its enum name after three line breaks and the label
                // scrap:, so the full server message comes first.
                return "ERR - " + rta.ResultMessage + "\n\n\n scrap: " + rta.ScrapResult.ToString();
            }
        }

        //GET AADUANA
        public List<Aduana> GetAduanas()
        {
            // Fetches the customs office list with an unauthenticated GET to URL_API. Any
            // exception, from the network or from parsing, is swallowed, and the method falls
            // through to the built-in list below. A reply that parses to null is returned as null
            // rather than replaced by the fallback.
            string _url = URL_API + "/mongo/api/DatosGenericos/Aduana";
            string json;

            try
            {
                using (var client = new WebClient())
                {
                    json = client.DownloadString(_url);
                }

                List<Aduana> respuestaAduana = JsonConvert.DeserializeObject<List<Aduana>>(json);


                return respuestaAduana;
            }
            catch (Exception)
            {

            }

            // Built-in fallback in the Codigo/Descripcion JSON shape that List<Aduana>
            // deserializes from. It is parsed again on every failed call and does not follow
            // changes in the server's data.
            json = "[{\"Codigo\":\"012\",\"Descripcion\":\"CLORINDA\"},{\"Codigo\":\"017\",\"Descripcion\":\"CORDOBA\"},{\"Codigo\":\"055\",\"Descripcion\":\"SAN JUAN\"},{\"Codigo\":\"089\",\"Descripcion\":\"SANTIAGO DEL ESTERO\"},{\"Codigo\":\"046\",\"Descripcion\":\"POSADAS\"},{\"Codigo\":\"045\",\"Descripcion\":\"POCITOS\"},{\"Codigo\":\"078\",\"Descripcion\":\"SAN RAFAEL\"},{\"Codigo\":\"088\",\"Descripcion\":\"GENERAL DEHEZA\"},{\"Codigo\":\"034\",\"Descripcion\":\"LA QUIACA\"},{\"Codigo\":\"008\",\"Descripcion\":\"CAMPANA\"},{\"Codigo\":\"001\",\"Descripcion\":\"BS.AS.(CAPITAL)\"},{\"Codigo\":\"041\",\"Descripcion\":\"PARANA\"},{\"Codigo\":\"000\",\"Descripcion\":\"ADMINISTRACION CTRAL\"},{\"Codigo\":\"038\",\"Descripcion\":\"MENDOZA\"},{\"Codigo\":\"061\",\"Descripcion\":\"SANTA CRUZ\"},{\"Codigo\":\"073\",\"Descripcion\":\"EZEIZA\"},{\"Codigo\":\"074\",\"Descripcion\":\"TUCUMAN\"},{\"Codigo\":\"090\",\"Descripcion\":\"GENERAL PICO\"},{\"Codigo\":\"004\",\"Descripcion\":\"BARILOCHE\"},{\"Codigo\":\"015\",\"Descripcion\":\"CONCEPCION DEL URUGU\"},{\"Codigo\":\"033\",\"Descripcion\":\"LA PLATA\"},{\"Codigo\":\"040\",\"Descripcion\":\"NECOCHEA\"},{\"Codigo\":\"075\",\"Descripcion\":\"NEUQUEN\"},{\"Codigo\":\"069\",\"Descripcion\":\"VILLA CONSTITUCION\"},{\"Codigo\":\"082\",\"Descripcion\":\"BERNARDO DE YRIGOYEN\"},{\"Codigo\":\"093\",\"Descripcion\":\"RAFAELA\"},{\"Codigo\":\"010\",\"Descripcion\":\"BARRANQUERAS\"},{\"Codigo\":\"018\",\"Descripcion\":\"CORRIENTES\"},{\"Codigo\":\"023\",\"Descripcion\":\"ESQUEL\"},{\"Codigo\":\"049\",\"Descripcion\":\"RIO GRANDE\"},{\"Codigo\":\"087\",\"Descripcion\":\"CALETA OLIVIA\"},{\"Codigo\":\"020\",\"Descripcion\":\"DIAMANTE\"},{\"Codigo\":\"029\",\"Descripcion\":\"IGUAZU\"},{\"Codigo\":\"031\",\"Descripcion\":\"JUJUY\"},{\"Codigo\":\"003\",\"Descripcion\":\"BAHIA BLANCA\"},{\"Codigo\":\"076\",\"Descripcion\":\"ORAN\"},{\"Codigo\":\"086\",\"Descripcion\":\"OBERA\"},{\"Codigo\":\"026\",\"Descripcion\":\"GUALEGUAYCHU\"},{\"Codigo\":\"080\",\"Descripcion\":\"SAN ANTONIO OESTE\"},{\"Codigo\":\"084\",\"Descripcion\":\"SANTO TOME\"},{\"Codigo\":\"042\",\"Descripcion\":\"PASO DE LOS LIBRES\"},{\"Codigo\":\"052\",\"Descripcion\":\"ROSARIO\"},{\"Codigo\":\"053\",\"Descripcion\":\"SALTA\"},{\"Codigo\":\"019\",\"Descripcion\":\"PUERTO DESEADO\"},{\"Codigo\":\"058\",\"Descripcion\":\"S.MARTIN DE LOS ANDE\"},{\"Codigo\":\"079\",\"Descripcion\":\"LA RIOJA\"},{\"Codigo\":\"013\",\"Descripcion\":\"COLON\"},{\"Codigo\":\"014\",\"Descripcion\":\"COMODORO RIVADAVIA\"},{\"Codigo\":\"047\",\"Descripcion\":\"PUERTO MADRYN\"},{\"Codigo\":\"054\",\"Descripcion\":\"SAN JAVIER\"},{\"Codigo\":\"060\",\"Descripcion\":\"SAN PEDRO\"},{\"Codigo\":\"067\",\"Descripcion\":\"USHUAIA\"},{\"Codigo\":\"083\",\"Descripcion\":\"SAN LUIS\"},{\"Codigo\":\"016\",\"Descripcion\":\"CONCORDIA\"},{\"Codigo\":\"025\",\"Descripcion\":\"GOYA\"},{\"Codigo\":\"059\",\"Descripcion\":\"SAN NICOLAS\"},{\"Codigo\":\"066\",\"Descripcion\":\"TINOGASTA\"},{\"Codigo\":\"085\",\"Descripcion\":\"VILLA REGINA\"},{\"Codigo\":\"024\",\"Descripcion\":\"FORMOSA\"},{\"Codigo\":\"048\",\"Descripcion\":\"RIO GALLEGOS\"},{\"Codigo\":\"057\",\"Descripcion\":\"SAN LORENZO\"},{\"Codigo\":\"062\",\"Descripcion\":\"SANTA FE\"},{\"Codigo\":\"037\",\"Descripcion\":\"MAR DEL PLATA\"},{\"Codigo\":\"267\",\"Descripcion\":\"ZF CONCEP. DEL URUG.\"},{\"Codigo\":\"800\",\"Descripcion\":\"Aduana Desborde DJAI\"},{\"Codigo\":\"099\",\"Descripcion\":\"MULTIADUANA\"},{\"Codigo\":\"999\",\"Descripcion\":\"EXTERIOR - EXPORTAC.\"},{\"Codigo\":\"266\",\"Descripcion\":\"Z.F. CORONEL ROSALES\"},{\"Codigo\":\"258\",\"Descripcion\":\"Z.F. GENERAL PICO\"},{\"Codigo\":\"253\",\"Descripcion\":\"ZONA FRANCA RIO GALLEGOS\"},{\"Codigo\":\"094\",\"Descripcion\":\"VENADO TUERTO\"},{\"Codigo\":\"777\",\"Descripcion\":\"ADUANA CAPACI\"},{\"Codigo\":\"268\",\"Descripcion\":\"Z.F.V.CONSTITUCION\"}]";

            List<Aduana> respuestaAduana2 = JsonConvert.DeserializeObject<List<Aduana>>(json);


            return respuestaAduana2;
        }

        /// <summary>
        /// Works like ObtenerTokenApiZaltano, except the login body carries Proyecto = 2 and no
        /// despachante fields, and the result is the token joined to the user name with a colon. A
        /// 5xx response is rethrown without reading its body. A non-HTTP failure is rethrown as it
        /// is, and any other status leaves the result empty.
        /// </summary>
        public string ObtenerTokenApiZaltano2(string usuario, string password)
        {
            //Creamos nuestro Request 

            paramsLogin2 param = new paramsLogin2();

            param.UserName = usuario;
            param.Password = password;
            param.Proyecto = 2;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(param, Newtonsoft.Json.Formatting.Indented);
            string _url = URL_API + "/mongo/api/Account/Login";
            string _postData = json;
            string _contentType = "application/json";
            string _method = "POST";
            string token = "";

            byte[] dataStream = System.Text.Encoding.UTF8.GetBytes(_postData);
            byte[] resultado;
            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = _contentType;
                try
                {
                    resultado = client.UploadData(_url, _method, dataStream);

                    string result = System.Text.Encoding.UTF8.GetString(resultado);

                    Rtalogin respuesta = JsonConvert.DeserializeObject<Rtalogin>(result, deserializeSettings);

                    // For example, access token abc for user u1 gives abc:u1, so callers that need
                    // the bare token must split the value.
                    token = respuesta.AccessToken + ":" + param.UserName;
                }
                catch (WebException ex)
                {
                    var resp = ex.Response as HttpWebResponse;
                    // Without an HTTP response, such as a DNS or connection failure, the
                    // WebException is rethrown with its stack intact.
                    if (resp == null) throw;
                    int statusCode = (int)resp.StatusCode;
                    if (statusCode >= 400 && statusCode < 500)
                    {
                        using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                        {
                            string responseBody = sr.ReadToEnd();
                            // This parse runs before the message is formatted, so a body that is
                            // not JSON throws a serialization exception instead of the formatted
                            // one.
                            errorPost postResponseError = JsonConvert.DeserializeObject<errorPost>(responseBody, deserializeSettings);

                            token = "ERROR: " + postResponseError.Message;

                            // Strips the wrapper from an error body shaped like {"":["text"]}, so
                            // {"":["Clave incorrecta"]} becomes Clave incorrecta. Bodies of other
                            // shapes pass through unchanged.
                            string postErrorFormat = responseBody.Replace("{\"\":[\"", "").Replace("\"]}", "");

                            // Unlike ObtenerTokenApiZaltano, a 4xx response here raises an
                            // exception instead of returning an "ERROR: " string.
                            throw new Exception(postErrorFormat);
                        }
                    }
                    else if (statusCode >= 500)
                    {
                        // A status outside 400-599 falls out of the catch, and the method then
                        // returns the empty string it started with.
                        throw ex;
                    }
                }
            }
            return token;
        }

        //GET DESPACHANTES
        public List<Despachante> GetDespachantes(string token)
        {
            // GETs the full despachante list from URL_API with the Bearer token and deserializes
            // it with default settings. The Content-Type header is set even though DownloadString
            // sends no body. Errors are rethrown by the catch.
            try
            {

                string _url = URL_API + "/mongo/api/DespachanteImportador/GetDespachantes";


                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                    var json = client.DownloadString(_url);

                    List<Despachante> respuestaApi = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Despachante>>(json);

                    return respuestaApi;
                }

            }
            catch (Exception e)
            {
                throw e;
            }

        }

        public DespachanteResultado GetDespachantesPaginado(string token)
        {
            try
            {
                // The query is fixed to an empty Busqueda with Desde=1 and Hasta=50. Every call
                // asks for the same window, and no parameter lets a caller search or move past it.
                string _url = URL_API + "/mongo/api/DespachanteImportador/GetDespachantesPaginado?Busqueda=&Desde=1&Hasta=50";

                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                    var json = client.DownloadString(_url);

                    DespachanteResultado respuestaApi = Newtonsoft.Json.JsonConvert.DeserializeObject<DespachanteResultado>(json);


                    return respuestaApi;
                }

            }
            catch (Exception e)
            {
                throw e;
            }

        }

    }
}
