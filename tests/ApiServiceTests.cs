using System;
using System.Linq;
using System.Net;
using System.Reflection;
using Alpha.Advanced.Ratificacion.Stubs;
using log4net.Appender;
using Xunit;

namespace Alpha.Advanced.Ratificacion.Services.Tests
{
    /// <summary>
    /// One test a job, through the library as a caller uses it, against the stand-in and the data of
    /// stubs/datos.json.
    /// </summary>
    [Collection("servidor")]
    public class ApiServiceTests
    {
        /// <summary>
        /// These values must match the data file: the user and password, CuitLogin's padron entry
        /// and its AFIP password.
        /// </summary>
        private const string Usuario = "despachante", Clave = "clave123", CuitLogin = "20123456786", ClaveAfip = "afip2026";
        private const string Empresa = "30711111115", EmpresaAjena = "30733333337", Despacho = "24073IC04000123K";

        private readonly ServidorSustituto servidor;
        private readonly ApiService api = new ApiService();
        private readonly string token;

        public ApiServiceTests(ServidorFixture fixture)
        {
            servidor = fixture.Servidor;
            // A refused login would leave an "ERROR: " text here rather than throw, and the tests
            // would then fail on the server's 401.
            token = api.ObtenerTokenApiZaltano(Usuario, Clave);
        }

        /// <summary>
        /// Opens a new AFIP session for CuitLogin, closing any that another test left open.
        /// </summary>
        private string AbrirSesion()
        {
            api.RemoveSession(token, CuitLogin);
            return api.IniciarSesionAFIP(token, CuitLogin, ClaveAfip);
        }

        /// <summary>
        /// An ApiService whose account API is a closed port on this machine, so a login gets no response.
        /// </summary>
        private static ApiService SinServidor()
        {
            var sinServidor = new ApiService();
            // The field is private and per instance, so it is set by reflection; if it is renamed,
            // GetField returns null and this line throws.
            typeof(ApiService).GetField("URL_API", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sinServidor, "http://127.0.0.1:1");
            return sinServidor;
        }

        [Fact]
        public void LoginDaUnTokenQueSeAceptaYElMensajeDelServidorConOtraClave()
        {
            // The token must be accepted by a call that needs one. A wrong password comes back as
            // "ERROR: " plus the server's message, while an unreachable server throws instead.
            Assert.NotEmpty(api.GetDespachantes(token));
            Assert.Equal("ERROR: Invalid user name or password", api.ObtenerTokenApiZaltano(Usuario, "otra"));
            Assert.Equal(WebExceptionStatus.ConnectFailure, Assert.Throws<WebException>(() => SinServidor().ObtenerTokenApiZaltano(Usuario, Clave)).Status);
        }

        [Fact]
        public void Login2DaTokenYUsuarioYLanzaConOtraClave()
        {
            string[] partes = api.ObtenerTokenApiZaltano2(Usuario, Clave).Split(':');
            Assert.Equal(Usuario, partes[1]);
            Assert.NotEmpty(api.GetDespachantes(partes[0]));
            // Unlike the first login call, this one throws on a wrong password, carrying the
            // server's message.
            Assert.Contains("Invalid user name or password", Assert.Throws<Exception>(() => api.ObtenerTokenApiZaltano2(Usuario, "otra")).Message);
            Assert.Equal(WebExceptionStatus.ConnectFailure, Assert.Throws<WebException>(() => SinServidor().ObtenerTokenApiZaltano2(Usuario, Clave)).Status);
        }

        [Fact]
        public void UnTokenDesconocidoFalla()
        {
            var ex = Assert.Throws<WebException>(() => api.GetDespachantes("desconocido"));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)ex.Response).StatusCode);
        }

        [Fact]
        public void GetAduanasDaLaListaDelServidor()
        {
            // The codes are expected in the order of the data file's aduanas list.
            Assert.Equal(new[] { "001", "003", "052", "073" }, api.GetAduanas().Select(a => a.Codigo));
        }

        [Fact]
        public void DespachantesYPaginadoConSuTotal()
        {
            Assert.Equal(3, api.GetDespachantes(token).Count);
            var pagina = api.GetDespachantesPaginado(token);
            // CantidadTotal is counted before the page slice, so it equals the full list only if
            // the search text matches every entry; an empty text does, since IndexOf of an empty
            // string is 0.
            Assert.Equal(3, pagina.CantidadTotal);
            Assert.Equal("GARCIA LUIS ALBERTO", pagina.Despachantes[0].Nombre);
        }

        [Fact]
        public void DatosDelPadronYNombreApellido()
        {
            Assert.Equal("IMPORTADORA DEL SUR S.A.", api.GetConsultaConstaciaDatos(token, Empresa).RazonSocial);
            Assert.Equal("GARCIA LUIS ALBERTO", api.GetNombreApellidoByCuit(token, CuitLogin));
            Assert.Equal(" ", api.GetNombreApellidoByCuit(token, "20999999999"));
        }

        [Fact]
        public void IniciarSesionAFIPNuevaYaAbiertaYConOtraClave()
        {
            Assert.Equal("Session opened for CUIT " + CuitLogin, AbrirSesion());
            Assert.Equal("OK", api.IniciarSesionAFIP(token, CuitLogin, ClaveAfip));
            // This CUIT must be in the padron with a different password; an unregistered one would
            // give "is not registered" instead.
            Assert.Contains("Wrong password", Assert.Throws<Exception>(() => api.IniciarSesionAFIP(token, "27234567891", "otra")).Message);
        }

        [Fact]
        public void IniciarSesionAFIPv2DevuelveLaRespuesta()
        {
            // With a session already open, ResponseObject would be null and reading Code would
            // throw, so any session is removed first.
            api.RemoveSession(token, CuitLogin);
            var rta = api.IniciarSesionAFIPv2(token, CuitLogin, ClaveAfip);
            Assert.Equal("200", rta.ParsedResponse.StatusCode);
            Assert.Equal("Success", rta.ParsedResponse.ResponseObject.Code);
        }

        [Fact]
        public void InfoDeLaSesion()
        {
            AbrirSesion();
            var info = api.GetSessionInfo(token, CuitLogin).ParsedResponse;
            Assert.Equal("200", info.StatusCode);
            Assert.Equal(CuitLogin, info.ResponseObject.Cuit);
            Assert.Equal(info.ResponseObject.RefreshCount + 1, api.VerificarSesionAFIP(token, CuitLogin).ParsedResponse.ResponseObject.RefreshCount);
            Assert.Equal(CuitLogin, api.GetSessionInfoRawParsed(token, CuitLogin).responseObject.afip.cuit);
            api.RemoveSession(token, CuitLogin);
            Assert.Null(api.GetSessionInfoRawParsed(token, CuitLogin));
        }

        [Fact]
        public void RemoveSessionVerdaderoYDespuesFalso()
        {
            AbrirSesion();
            Assert.True(api.RemoveSession(token, CuitLogin));
            Assert.False(api.RemoveSession(token, CuitLogin));
        }

        [Fact]
        public void VerificarDelegacionKitMaria()
        {
            AbrirSesion();
            Assert.True(api.VerificarDelegacionKitMaria(token, CuitLogin, ServicioAutoLogin.KIT_MARIA_REG_W10));
            Assert.False(api.VerificarDelegacionKitMaria(token, CuitLogin, ServicioAutoLogin.KIT_MARIA_OFIC_W10));
        }

        [Fact]
        public void CanRatificarListaEmpresasYAgentes()
        {
            AbrirSesion();
            var rta = api.CanRatificar(token, CuitLogin, Empresa);
            Assert.Equal("OK", rta.mensaje);
            Assert.Contains(rta.ListaEmpresas, e => e.Codigo == Empresa && e.Descripcion == "IMPORTADORA DEL SUR S.A.");
            Assert.Contains(rta.ListaAgentes, a => a.Codigo == "DESP" && a.Descripcion == "DESPACHANTE DE ADUANA");
        }

        [Fact]
        public void CanRatificarSinSesionAvisaPorTelegram()
        {
            api.RemoveSession(token, CuitLogin);
            Assert.Equal("ERROR - No session for CUIT " + CuitLogin, api.CanRatificar(token, CuitLogin, Empresa).mensaje);
            // Last() is reliable because xUnit runs the tests of one collection one at a time, so
            // no other test posts in between.
            Assert.Equal("No session for CUIT " + CuitLogin, servidor.MensajesTelegram.Last());
        }

        [Fact]
        public void RatificarOperacion()
        {
            AbrirSesion();
            Assert.Equal("OK - Declaration " + Despacho + " ratified for CUIT " + Empresa, api.RatificarOperacion(token, CuitLogin, Empresa, Despacho, Empresa, "DESP"));
            string error = api.RatificarOperacion(token, CuitLogin, EmpresaAjena, Despacho, EmpresaAjena, "DESP");
            Assert.StartsWith("ERR - ", error);
            Assert.EndsWith("scrap: InvalidComboCuit", error);
        }

        [Fact]
        public void AutoLoginKitMariaRegistroEnSusDosFormas()
        {
            AbrirSesion();
            Assert.NotEmpty(api.AutoLoginKitMariaRegistro(token, CuitLogin, Empresa, ServicioAutoLogin.KIT_MARIA_REG_W10, 1));
            Assert.NotEmpty(api.AutoLoginKitMariaRegistro(token, CuitLogin, Empresa, ServicioAutoLogin.KIT_MARIA_REG_W10, RolAutoLogin.APOD));
            // Both overloads, with a numeric role or a RolAutoLogin, are expected to throw with
            // the same prefix when the company is not CuitLogin's.
            Assert.StartsWith("Error en AutoLoginKitMariaRegistro", Assert.Throws<Exception>(() => api.AutoLoginKitMariaRegistro(token, CuitLogin, EmpresaAjena, ServicioAutoLogin.KIT_MARIA_REG_W10, 1)).Message);
            Assert.StartsWith("Error en AutoLoginKitMariaRegistro", Assert.Throws<Exception>(() => api.AutoLoginKitMariaRegistro(token, CuitLogin, EmpresaAjena, ServicioAutoLogin.KIT_MARIA_REG_W10, RolAutoLogin.APOD)).Message);
        }

        [Fact]
        public void OperadoresDelKit()
        {
            AbrirSesion();
            var operadores = api.AutoLoginKitDelegado(token, CuitLogin);
            // The operators map goes from company CUIT to name, the reverse of the CanRatificar
            // combo.
            Assert.Equal("IMPORTADORA DEL SUR S.A.", operadores[Empresa]);
            Assert.Equal(operadores, api.AutoLoginGetOperadoresComboKit(token, CuitLogin, ServicioAutoLogin.KIT_MARIA_REG_W10));
            Assert.Throws<Exception>(() => api.AutoLoginGetOperadoresComboKit(token, CuitLogin, ServicioAutoLogin.KIT_MARIA_OFIC_W10));
            api.RemoveSession(token, CuitLogin);
            Assert.Throws<Exception>(() => api.AutoLoginKitDelegado(token, CuitLogin));
        }

        [Fact]
        public void ServicioDeRegistroDelKit()
        {
            var kit = new ApiServiceKitRegistro();
            Assert.Equal("IMPORTADORA DEL SUR S.A.", kit.GetJsonOperadoresComboKit(CuitLogin, "u").responseObject[Empresa]);
            var firma = kit.GetJsonSignToken(CuitLogin, Empresa, "u");
            Assert.Equal(200, firma.statusCode);
            Assert.NotEmpty(firma.responseObject);
        }

        [Fact]
        public void TelegramRecibeElTextoEntero()
        {
            // An unescaped & would end the text parameter and # would start a fragment, so getting
            // the whole text back shows it was sent escaped.
            new TelegramServices("Despacho " + Despacho + " & otros #1");
            Assert.Equal("Despacho " + Despacho + " & otros #1", servidor.MensajesTelegram.Last());
        }

        [Fact]
        public void LoggerEscribePorLog4net()
        {
            var memoria = new MemoryAppender();
            // The memory appender is added to log4net's root logger and stays there for the rest
            // of the run.
            log4net.Config.BasicConfigurator.Configure(memoria);
            api.ObtenerTokenApiZaltano(Usuario, Clave);
            Assert.Contains(memoria.GetEvents(), e => e.RenderedMessage == "http://127.0.0.1:5081/mongo/api/Account/Login");
        }
    }
}
