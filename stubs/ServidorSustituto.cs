// Stand-in for the real servers, which can't be reached here: the account API, the ratification API,
// the Kit registration service and Telegram, all on one local address. It does not scrape the AFIP
// portal: every answer is computed from the request and from datos.json, and the sessions and
// tokens it issues live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Alpha.Advanced.Ratificacion.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alpha.Advanced.Ratificacion.Stubs
{
    /// <summary>
    /// One entry of the data file's padron: a CUIT, its AFIP password, the companies it may act for,
    /// the agents the portal offers it (display name to code) and the applications delegated to it.
    /// </summary>
    public class Contribuyente
    {
        public string Cuit { get; set; }
        public string Clave { get; set; }
        public string Apellido { get; set; }
        public string Nombres { get; set; }
        public string RazonSocial { get; set; }
        public List<string> Empresas { get; set; } = new List<string>();
        public Dictionary<string, string> Agentes { get; set; } = new Dictionary<string, string>();
        public List<string> Servicios { get; set; } = new List<string>();
        public string Nombre => RazonSocial ?? (Apellido + " " + Nombres);
    }

    public class Sesion
    {
        public string Id { get; set; }
        public DateTime Creada { get; set; }
        public DateTime Refrescada { get; set; }
        public int Refrescos { get; set; }
    }

    public class ServidorSustituto
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject datos;
        private readonly List<Contribuyente> padron;
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly Dictionary<string, Sesion> sesiones = new Dictionary<string, Sesion>();

        /// <summary>
        /// Texts received by the Telegram path, in order.
        /// </summary>
        public List<string> MensajesTelegram { get; } = new List<string>();

        public static void Main(string[] args)
        {
            var servidor = new ServidorSustituto(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            servidor.Start();
            Console.WriteLine("Stand-in servers listening; Ctrl+C stops them.");
            Thread.Sleep(Timeout.Infinite);
        }

        public ServidorSustituto(string prefijo)
        {
            datos = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos.json")));
            padron = datos["padron"].ToObject<List<Contribuyente>>();
            listener.Prefixes.Add(prefijo);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Escuchar) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Escuchar()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                int codigo;
                try
                {
                    codigo = Atender(ctx);
                }
                catch (Exception ex)
                {
                    codigo = Escribir(ctx, 500, new errorPost { Message = ex.Message });
                }
                Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> " + codigo);
            }
        }

        private int Atender(HttpListenerContext ctx)
        {
            string ruta = ctx.Request.Url.AbsolutePath;
            string raw = ctx.Request.RawUrl;
            var q = HttpUtility.ParseQueryString(raw.Contains("?") ? raw.Substring(raw.IndexOf('?') + 1) : "");

            if (ruta.StartsWith("/bot") && ruta.EndsWith("/sendMessage"))
                return Telegram(ctx, q["chat_id"], q["text"]);

            string autorizacion = ctx.Request.Headers["Authorization"] ?? "";
            bool pideToken = new[] { "/mongo/api/DespachanteImportador/", "/Ratificacion/", "/ConsultaConstacia/", "/KitMaria/" }.Any(ruta.StartsWith);
            if (pideToken && !(autorizacion.StartsWith("Bearer ") && tokens.Contains(autorizacion.Substring(7))))
                return Escribir(ctx, 401, new errorPost { Message = "Unauthorized" });

            switch (ruta)
            {
                case "/mongo/api/Account/Login": return Login(ctx, Leer<paramsLogin>(ctx));
                case "/mongo/api/DatosGenericos/Aduana": return Escribir(ctx, 200, datos["aduanas"]);
                case "/mongo/api/DespachanteImportador/GetDespachantes": return Escribir(ctx, 200, datos["despachantes"]);
                case "/mongo/api/DespachanteImportador/GetDespachantesPaginado": return Paginado(ctx, q["Busqueda"] ?? "", int.Parse(q["Desde"]), int.Parse(q["Hasta"]));
                case "/Ratificacion/Login": return LoginAFIP(ctx, Leer<ParamLoginAFIP>(ctx));
                case "/Ratificacion/GetSessionInfo": return SessionInfo(ctx, Leer<paramSesionAFIP>(ctx).Cuit);
                case "/Ratificacion/GetApp": return GetApp(ctx, Leer<ParamGetApp>(ctx));
                case "/Ratificacion/RemoveSessionByCuit": return Remove(ctx, Leer<ParamRemove>(ctx).CuitLogin);
                case "/ConsultaConstacia/getDatos": return Datos(ctx, Leer<ConsultaConstaciaDatos>(ctx).idPersona);
                case "/Ratificacion/CanRatificarDespacho": return CanRatificar(ctx, Leer<paramRatificacion>(ctx));
                case "/Ratificacion/TryRatificarDespacho": return Ratificar(ctx, Leer<paramRatificacion>(ctx));
                case "/KitMaria/AutoLoginKitMariaRegistro": return KitMariaRegistro(ctx, Leer<paramAutoLoginKitMariaRegistro>(ctx));
                case "/KitMaria/AutoLoginKitDelegado": return Operadores(ctx, Leer<paramAutoLoginKitDelegado>(ctx).CuitLogin, null);
                case "/KitMaria/AutoLoginGetOperadoresComboKit":
                    var combo = Leer<paramAutoLoginGetOperadoresComboKit>(ctx);
                    return Operadores(ctx, combo.CuitLogin, new ApiService().GetServicioCodigo(combo.Servicio));
                case "/Login/GetOperadoresComboKit": return KitOperadores(ctx, Buscar(q["CuitLogin"]), q["CuitLogin"]);
                case "/Login/KitMariaRegistro": return KitRegistro(ctx, Buscar(q["CuitLogin"]), q["CuitLogin"], q["CuitDespa"]);
                default: return Escribir(ctx, 404, new errorPost { Message = "Not found: " + ruta });
            }
        }

        // Account API

        private int Login(HttpListenerContext ctx, paramsLogin p)
        {
            bool valido = datos["usuarios"].ToObject<List<paramsLogin>>().Any(u => u.UserName == p.UserName && u.Password == p.Password);
            if (!valido)
                return Escribir(ctx, 400, new errorPost { Message = "Invalid user name or password" });
            var r = new Rtalogin { AccessToken = Nuevo(), RefreshToken = Nuevo() };
            tokens.Add(r.AccessToken);
            return Escribir(ctx, 200, r);
        }

        private int Paginado(HttpListenerContext ctx, string busqueda, int desde, int hasta)
        {
            var hallados = datos["despachantes"].ToObject<List<Despachante>>()
                .Where(d => Contiene(d.Nombre, busqueda) || Contiene(d.CUIT, busqueda)).ToList();
            return Escribir(ctx, 200, new DespachanteResultado
            {
                Despachantes = hallados.Skip(desde - 1).Take(hasta - desde + 1).ToList(),
                CantidadTotal = hallados.Count
            });
        }

        // Ratification API

        private int LoginAFIP(HttpListenerContext ctx, ParamLoginAFIP p)
        {
            var c = Buscar(p.Cuit);
            var r = new parsedResponseLoginAFIP { StatusCode = "200" };
            if (c == null || c.Clave == null || c.Clave != p.Password)
            {
                r.StatusCode = "400";
                r.ApiMessage = c == null ? "CUIT " + p.Cuit + " is not registered" : "Wrong password for CUIT " + p.Cuit;
            }
            else if (SesionDe(p.Cuit) != null)
                r.ApiMessage = "Already have a session for CUIT " + p.Cuit;
            else
            {
                sesiones[p.Cuit] = new Sesion { Id = Nuevo(), Creada = DateTime.Now, Refrescada = DateTime.Now };
                r.ApiMessage = "Session opened";
                r.ResponseObject = new parsedResponseLoginAFIPResponseObject { Code = "Success", Message = "Session opened for CUIT " + p.Cuit };
            }
            return Escribir(ctx, 200, new respLoginAFIP { RawApiResponse = Json(r), ParsedResponse = r });
        }

        private int SessionInfo(HttpListenerContext ctx, string cuit)
        {
            var s = SesionDe(cuit);
            var r = new respSesionAFIPParsed { StatusCode = "404", ApiMessage = "No session for CUIT " + cuit };
            if (s == null)
                return Escribir(ctx, 200, new respSesionAFIP { RawApiResponse = Json(r), ParsedResponse = r });

            s.Refrescos++;
            s.Refrescada = DateTime.Now;
            var afip = new Afip
            {
                cuit = cuit,
                af = new Af { cookie = new Services.Cookie { capacity = CookieContainer.DefaultCookieLimit, count = 1, maxCookieSize = CookieContainer.DefaultCookieLengthLimit, perDomainCapacity = CookieContainer.DefaultPerDomainCookieLimit }, viewState = s.Id }
            };
            r.StatusCode = "200";
            r.ApiMessage = "Session found";
            r.ResponseObject = new ResponseObject
            {
                Id = s.Id, Cuit = cuit, Afip = Json(afip), CreationDate = s.Creada.ToString("o"),
                LastRefresh = s.Refrescada.ToString("o"), RefreshCount = s.Refrescos
            };
            var crudo = new ApiServicesGetInfoResponseRaw
            {
                statusCode = 200,
                apiMessage = r.ApiMessage,
                responseObject = new ResponseObjectRaw
                {
                    id = s.Id, cuit = cuit, afip = afip, creationDate = s.Creada, lastRefresh = s.Refrescada,
                    refreshCount = s.Refrescos, lastKnownStatusCode = 200,
                    cookiesAsBase64String = Convert.ToBase64String(Encoding.UTF8.GetBytes("SESSIONID=" + s.Id))
                }
            };
            return Escribir(ctx, 200, new respSesionAFIP { RawApiResponse = Json(crudo), ParsedResponse = r });
        }

        private int GetApp(HttpListenerContext ctx, ParamGetApp p)
        {
            var r = new parsedResponseLoginAFIP { StatusCode = "404" };
            if (SesionDe(p.Cuit) == null)
                r.ApiMessage = "No session for CUIT " + p.Cuit;
            else if (!Buscar(p.Cuit).Servicios.Contains(p.NombreAplicacion))
                r.ApiMessage = "Application " + p.NombreAplicacion + " is not delegated to CUIT " + p.Cuit;
            else
            {
                r.StatusCode = "200";
                r.ApiMessage = "Application " + p.NombreAplicacion + " retrieved";
                r.ResponseObject = new parsedResponseLoginAFIPResponseObject { Code = "Success", Message = r.ApiMessage };
            }
            if (r.StatusCode != "200" && p.KillOnFail)
                sesiones.Remove(p.Cuit ?? "");
            return Escribir(ctx, 200, new respLoginAFIP { RawApiResponse = Json(r), ParsedResponse = r });
        }

        private int Remove(HttpListenerContext ctx, string cuit)
        {
            bool quitada = sesiones.Remove(cuit ?? "");
            var r = new ResponseRemoveParsed
            {
                StatusCode = quitada ? 200 : 404,
                ApiMessage = (quitada ? "Session removed for CUIT " : "No session for CUIT ") + cuit
            };
            return Escribir(ctx, 200, new ResponseRemove { RawApiResponse = Json(r), ParsedResponse = r });
        }

        private int Datos(HttpListenerContext ctx, string cuit)
        {
            var entrada = datos["padron"].FirstOrDefault(x => (string)x["cuit"] == cuit);
            var r = entrada == null ? new RespConsultaConstaciaDatos() : entrada.ToObject<RespConsultaConstaciaDatos>();
            r.IdPersonaRta = cuit;
            return Escribir(ctx, 200, r);
        }

        /// <summary>
        /// Goes through the portal's steps in order: session, application, company combo, agent combo.
        /// </summary>
        private int CanRatificar(HttpListenerContext ctx, paramRatificacion p)
        {
            var r = new CanRatificarResult { ComboEmpresaValues = new Dictionary<string, string>(), ComboAgenteValues = new Dictionary<string, string>() };
            r.FoundSession = SesionDe(p.CuitLogin) != null;
            r.WasAbleToRetrieveApp = r.FoundSession;
            if (r.FoundSession)
            {
                var c = Buscar(p.CuitLogin);
                r.ComboEmpresaValues = c.Empresas.ToDictionary(NombreDe, e => e);
                r.WasAbleToPostComboEmpresa = c.Empresas.Contains(p.CuitDespa);
                r.RequiresPostComboAgente = c.Agentes.Count > 0;
                r.ComboAgenteValues = c.Agentes;
                r.WasAbleToPostComboAgente = r.WasAbleToPostComboEmpresa && r.RequiresPostComboAgente;
            }
            r.Remarks = r.ComboEmpresaValues.Count + " companies, " + r.ComboAgenteValues.Count + " agents";
            var rta = new respCanRatificacion { CanRatificarResultado = r };
            if (!r.FoundSession)
            {
                rta.ScrapResult = AfipScrapResultType.OutOfSession;
                rta.ResultMessage = "No session for CUIT " + p.CuitLogin;
            }
            else if (!r.WasSuccessful)
            {
                rta.ScrapResult = AfipScrapResultType.InvalidComboCuit;
                rta.ResultMessage = "CUIT " + p.CuitDespa + " is not in the company combo of CUIT " + p.CuitLogin;
            }
            else
            {
                rta.ScrapResult = AfipScrapResultType.Success;
                rta.ResultMessage = "CUIT " + p.CuitLogin + " can ratify for CUIT " + p.CuitDespa;
            }
            return Escribir(ctx, 200, rta);
        }

        private int Ratificar(HttpListenerContext ctx, paramRatificacion p)
        {
            string numero = p.Anio + p.Aduana + p.TipoDeclaracion + p.Secuencia + p.DigitoVerificador;
            bool formaValida = new[] { p.Anio, p.Aduana, p.TipoDeclaracion, p.Secuencia, p.DigitoVerificador }
                .Select(x => (x ?? "").Length).SequenceEqual(new[] { 2, 3, 4, 6, 1 });
            var r = new respRatificacion();
            if (SesionDe(p.CuitLogin) == null)
            {
                r.ScrapResult = AfipScrapResultType.OutOfSession;
                r.ResultMessage = "No session for CUIT " + p.CuitLogin;
            }
            else if (!Buscar(p.CuitLogin).Empresas.Contains(p.EmpresaCombo))
            {
                r.ScrapResult = AfipScrapResultType.InvalidComboCuit;
                r.ResultMessage = "CUIT " + p.EmpresaCombo + " is not in the company combo of CUIT " + p.CuitLogin;
            }
            else if (!formaValida || !datos["aduanas"].Any(a => (string)a["Codigo"] == p.Aduana))
            {
                r.ScrapResult = AfipScrapResultType.WrongQueryString;
                r.ResultMessage = "Declaration " + numero + " is not valid";
            }
            else
            {
                r.ScrapResult = AfipScrapResultType.Success;
                r.ResultMessage = "Declaration " + numero + " ratified for CUIT " + p.EmpresaCombo;
            }
            return Escribir(ctx, 200, r);
        }

        private int KitMariaRegistro(HttpListenerContext ctx, paramAutoLoginKitMariaRegistro p)
        {
            var r = new AutoLoginKitMariaRegistro { StatusCode = 400 };
            if (SesionDe(p.CuitLogin) == null)
                r.ApiMessage = "No session for CUIT " + p.CuitLogin;
            else if (!Buscar(p.CuitLogin).Empresas.Contains(p.CuitDespa))
                r.ApiMessage = "CUIT " + p.CuitDespa + " is not a company of CUIT " + p.CuitLogin;
            else
            {
                r.StatusCode = 200;
                r.ApiMessage = "Registered";
                r.ResponseObject = Nuevo();
            }
            return Escribir(ctx, 200, new ResponseAutoLoginKitMariaRegistro { RawApiResponse = Json(r), ParsedResponse = r });
        }

        /// <summary>
        /// The companies of CuitLogin, when it has a session and, with a service code, that service.
        /// </summary>
        private int Operadores(HttpListenerContext ctx, string cuit, string servicio)
        {
            var r = new AutoLoginGetOperadoresComboKit { StatusCode = 400 };
            if (SesionDe(cuit) == null)
                r.ApiMessage = "No session for CUIT " + cuit;
            else if (servicio != null && !Buscar(cuit).Servicios.Contains(servicio))
                r.ApiMessage = "Service " + servicio + " is not delegated to CUIT " + cuit;
            else
            {
                r.StatusCode = 200;
                r.ApiMessage = "OK";
                r.ResponseObject = EmpresasDe(Buscar(cuit));
            }
            return Escribir(ctx, 200, new ResponseAutoLoginGetOperadoresComboKit { RawApiResponse = Json(r), ParsedResponse = r });
        }

        // Kit registration service

        private int KitOperadores(HttpListenerContext ctx, Contribuyente c, string cuit)
        {
            var r = c == null
                ? new KitRegistroOperadores { statusCode = 404, apiMessage = "CUIT " + cuit + " is not registered" }
                : new KitRegistroOperadores { statusCode = 200, apiMessage = "OK", responseObject = EmpresasDe(c) };
            return Escribir(ctx, 200, r);
        }

        private int KitRegistro(HttpListenerContext ctx, Contribuyente c, string cuit, string cuitDespa)
        {
            bool valido = c != null && c.Empresas.Contains(cuitDespa);
            return Escribir(ctx, 200, new KitResgisto
            {
                statusCode = valido ? 200 : 400,
                apiMessage = valido ? "Registered" : "CUIT " + cuitDespa + " is not a company of CUIT " + cuit,
                responseObject = valido ? Nuevo() : null
            });
        }

        // Telegram

        private int Telegram(HttpListenerContext ctx, string chat, string texto)
        {
            // Only the empty-text refusal of Telegram's sendMessage is imitated here. Any bot
            // token and chat id are accepted, and the parameters are read only from the query
            // string. Telegram also takes them as form or JSON fields, rejects an unknown token or
            // chat, and returns the sent message with its id and date rather than just chat id and
            // text.
            if (string.IsNullOrEmpty(texto))
                return Escribir(ctx, 400, new { ok = false, error_code = 400, description = "Bad Request: message text is empty" });
            lock (MensajesTelegram)
                MensajesTelegram.Add(texto);
            Console.WriteLine("Telegram to chat " + chat + ": " + texto);
            return Escribir(ctx, 200, new { ok = true, result = new { chat = new { id = chat }, text = texto } });
        }

        // Helpers

        private Contribuyente Buscar(string cuit)
        {
            return padron.FirstOrDefault(c => c.Cuit == cuit);
        }

        private Sesion SesionDe(string cuit)
        {
            Sesion s;
            return sesiones.TryGetValue(cuit ?? "", out s) ? s : null;
        }

        private string NombreDe(string cuit)
        {
            return Buscar(cuit)?.Nombre ?? cuit;
        }

        private Dictionary<string, string> EmpresasDe(Contribuyente c)
        {
            return c.Empresas.ToDictionary(e => e, NombreDe);
        }

        private static bool Contiene(string texto, string busqueda)
        {
            return (texto ?? "").IndexOf(busqueda, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string Nuevo()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static string Json(object o)
        {
            return JsonConvert.SerializeObject(o);
        }

        private static T Leer<T>(HttpListenerContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }

        private static int Escribir(HttpListenerContext ctx, int codigo, object cuerpo)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(Json(cuerpo));
            ctx.Response.StatusCode = codigo;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
            return codigo;
        }
    }
}
