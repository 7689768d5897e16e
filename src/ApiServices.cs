/*
 * Declares the data shapes passed to and returned by remote service calls. Parameter classes cover
 * session, login, delegation, ratification, auto-login, removal and lookup requests. Response
 * wrappers keep exception text, the raw response body and a parsed form side by side.
 * AfipScrapResultType reports the outcome of a ratification step. All members are plain
 * auto-properties, except CanRatificarResult.WasSuccessful, which combines that class's step flags
 * into one result.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Alpha.Advanced.Ratificacion.Services
{
    public class paramSesionAFIP
    {
        public string Cuit { get; set; }
    }

    /// <summary>
    /// Same four-part wrapper shape as the other resp and Response classes. WrappedException and
    /// ExceptionBodyText hold failure text, RawApiResponse the unparsed body and ParsedResponse its
    /// typed form, so the raw text can still be inspected whatever the parsed form holds.
    /// </summary>
    public class respSesionAFIP
    {
        public string WrappedException { get; set; }
        public string ExceptionBodyText { get; set; }
        public string RawApiResponse { get; set; }
        public respSesionAFIPParsed ParsedResponse { get; set; }
    }

    public class respSesionAFIPParsed
    {
        /// <summary>
        /// StatusCode is a string here, unlike the int StatusCode in
        /// AutoLoginGetOperadoresComboKit, AutoLoginKitMariaRegistro and ResponseRemoveParsed.
        /// </summary>
        public string StatusCode { get; set; }
        public string ApiMessage { get; set; }
        public ResponseObject ResponseObject { get; set; }
    }

    /// <summary>
    /// Dates and Afip are plain strings here, while ResponseObjectRaw below has lower-case
    /// counterparts typed as DateTime and a nested Afip object.
    /// </summary>
    public class ResponseObject
    {
        public string Id { get; set; }
        public string Cuit { get; set; }
        public string Afip { get; set; }
        public string CreationDate { get; set; }
        public string LastRefresh { get; set; }
        public int RefreshCount { get; set; }
        public string RequestResults { get; set; }
    }

    public class ParamGetApp
    {
        public string Cuit { get; set; }
        public string NombreAplicacion { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Left unset, KillOnFail is false.
        /// </summary>
        public bool KillOnFail { get; set; }
    }

    public class ParamLoginAFIP
    {
        public string Cuit { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public string Captcha { get; set; }
    }

    public class respLoginAFIP
    {
        public string WrappedException { get; set; }
        public string ExceptionBodyText { get; set; }
        public string RawApiResponse { get; set; }
        public parsedResponseLoginAFIP ParsedResponse { get; set; }
    }

    public class parsedResponseLoginAFIP
    {
        public string StatusCode { get; set; }
        public string ApiMessage { get; set; }
        public parsedResponseLoginAFIPResponseObject ResponseObject { get; set; }
    }

    public class parsedResponseLoginAFIPResponseObject
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string MessageException { get; set; }
    }

    /// <summary>
    /// C# names are case-sensitive, so this class and paramAutoLoginKitDelegado below are distinct
    /// types with identical members and cannot be assigned to each other. W10 is false unless set.
    /// </summary>
    public class ParamAutoLoginKitDelegado
    {
        public string CuitLogin { get; set; }
        public string Pass { get; set; }
        public string CuitDespa { get; set; }
        public string UserId { get; set; }

        public bool W10 { get; set; }

        public string TokenLogin { get; set; }
    }

    public class paramDelegacionKitMaria
    {
        public string cuitDespa { get; set; }

        /// <summary>
        /// Defaults to true, whereas W10 on the auto-login parameter classes defaults to false.
        /// </summary>
        public bool W10 { get; set; } = true;
    }

    public class respDelegacionKitMaria
    {
        public string WrappedException { get; set; }
        public string ExceptionBodyText { get; set; }
        public string RawApiResponse { get; set; }
        public respDelegacionKitMariaParsedReponse ParsedResponse { get; set; }
    }

    public class respDelegacionKitMariaParsedReponse
    {
        public string StatusCode { get; set; }
        public string ApiMessage { get; set; }
        /// <summary>
        /// ResponseObject is a bool flag here rather than a nested object.
        /// </summary>
        public bool ResponseObject { get; set; }
    }

    /// <summary>
    /// Anio, Aduana, TipoDeclaracion, Secuencia and DigitoVerificador are strings, so leading zeros
    /// are kept exactly as given.
    /// </summary>
    public class paramRatificacion
    {
        public string CuitLogin { get; set; }
        public string EmpresaCombo { get; set; }
        public string TipoAgente { get; set; }
        public string PassLogin { get; set; }
        public string Anio { get; set; }
        public string Aduana { get; set; }
        public string TipoDeclaracion { get; set; }
        public string Secuencia { get; set; }
        public string DigitoVerificador { get; set; }
        public string CuitDespa { get; set; }
        public string ResultMessage { get; set; }
        public string CanalAsignado { get; set; }
        /// <summary>
        /// Starts as Unknown rather than the enum's zero value, Success, so an object that was
        /// never filled in does not read as successful.
        /// </summary>
        public AfipScrapResultType ScrapResult { get; set; } = AfipScrapResultType.Unknown;
    }

    public class respRatificacion
    {
        public string ResultMessage { get; set; }
        public AfipScrapResultType ScrapResult { get; set; } = AfipScrapResultType.Unknown;
    }

    public class respCanRatificacion
    {
        public string ResultMessage { get; set; }
        public AfipScrapResultType ScrapResult { get; set; } = AfipScrapResultType.Unknown;
        public CanRatificarResult CanRatificarResultado { get; set; }
    }

    /// <summary>
    /// Records which steps of a ratification check got through. WasSuccessful folds these step
    /// flags into one result.
    /// </summary>
    public class CanRatificarResult
    {

        public bool FoundSession { get; set; }
        public bool WasAbleToRetrieveApp { get; set; }
        public bool WasAbleToPostComboEmpresa { get; set; }
        public bool WasAbleToPostComboAgente { get; set; }
        public bool RequiresPostComboAgente { get; set; }
        /// <summary>
        /// The agent combo step counts only when RequiresPostComboAgente is set. Example:
        /// FoundSession, WasAbleToRetrieveApp and WasAbleToPostComboEmpresa are true and
        /// WasAbleToPostComboAgente is false. The result is then true when RequiresPostComboAgente
        /// is false and false when it is true. If any of the first three flags is false, the result
        /// is false. With every flag at its default false, the result is false.
        /// </summary>
        public bool WasSuccessful
        {
            get
            {
                if (RequiresPostComboAgente)
                {
                    return FoundSession &&
                        WasAbleToRetrieveApp &&
                        WasAbleToPostComboEmpresa &&
                        WasAbleToPostComboAgente;
                }
                else
                {
                    return FoundSession &&
                        WasAbleToRetrieveApp &&
                        WasAbleToPostComboEmpresa;
                }
            }
        }
        /// <summary>
        /// Neither dictionary is created here, so both stay null until assigned.
        /// </summary>
        public Dictionary<string, string> ComboEmpresaValues { get; set; }
        public Dictionary<string, string> ComboAgenteValues { get; set; }
        public string Remarks { get; set; }
    }

    public class paramAutoLoginKitDelegado
    {
        public string CuitLogin { get; set; }
        public string Pass { get; set; }
        public string CuitDespa { get; set; }
        public string UserId { get; set; }

        public bool W10 { get; set; }

        public string TokenLogin { get; set; }
    }

    public class paramAutoLoginGetOperadoresComboKit
    {
        public string CuitLogin { get; set; }
        public string Pass { get; set; }
        public string CuitDespa { get; set; }
        public string UserId { get; set; }


        /// <summary>
        /// Servicio takes a ServicioAutoLogin value; left unset it is KIT_MARIA_REGISTRO, the
        /// enum's zero value.
        /// </summary>
        public ServicioAutoLogin Servicio { get; set; }

        public string TokenLogin { get; set; }
    }

    public class AutoLoginGetOperadoresComboKit
    {
        public int StatusCode { get; set; }
        public string ApiMessage { get; set; }
        /// <summary>
        /// ResponseObject maps strings to strings and is null until assigned.
        /// </summary>
        public Dictionary<string, string> ResponseObject { get; set; }
    }

    public class ResponseAutoLoginGetOperadoresComboKit
    {
        /// <summary>
        /// WrappedException and ExceptionBodyText are object-typed here, unlike the string fields
        /// in respSesionAFIP, so any value can be stored in them.
        /// </summary>
        public object WrappedException { get; set; }
        public object ExceptionBodyText { get; set; }
        public string RawApiResponse { get; set; }
        public AutoLoginGetOperadoresComboKit ParsedResponse { get; set; }
    }

    public class paramAutoLoginKitMariaRegistro
    {
        public string CuitLogin { get; set; }
        public string Pass { get; set; }
        public string CuitDespa { get; set; }
        public string UserId { get; set; }

        public ServicioAutoLogin Servicio { get; set; }
        /// <summary>
        /// Rol is a plain int rather than a RolAutoLogin, so any integer is accepted; left unset it
        /// is 0.
        /// </summary>
        public int Rol { get; set; }

        public string TokenLogin { get; set; }
    }

    public class AutoLoginKitMariaRegistro
    {
        public int StatusCode { get; set; }
        public string ApiMessage { get; set; }
        public string ResponseObject { get; set; }
    }

    public class ResponseAutoLoginKitMariaRegistro
    {
        public object WrappedException { get; set; }
        public object ExceptionBodyText { get; set; }
        public string RawApiResponse { get; set; }
        public AutoLoginKitMariaRegistro ParsedResponse { get; set; }
    }

    public class Despachante
    {
        public string Id { get; set; }
        public string CUIT { get; set; }
        public string Nombre { get; set; }
        public int NroClienteAlpha { get; set; }
        public int CreadoPor { get; set; }
        public string NombreCreadoPor { get; set; }
        /// <summary>
        /// Unassigned DateTime properties hold DateTime.MinValue, not null.
        /// </summary>
        public DateTime CreadoEl { get; set; }
        public int ModificadoPor { get; set; }
        public string NombreModificadoPor { get; set; }
        public DateTime ModificadoEl { get; set; }
    }

    public class DespachanteResultado
    {
        public List<Despachante> Despachantes { get; set; }
        /// <summary>
        /// CantidadTotal is stored on its own, so it need not equal Despachantes.Count;
        /// Despachantes stays null unless assigned.
        /// </summary>
        public int CantidadTotal { get; set; }
    }

    public class ConsultaConstaciaDatos
    {
        public string idPersona { get; set; }
    }

    public class RespConsultaConstaciaDatos
    {
        public string Caracterizacion { get; set; }
        public string CodPostal { get; set; }
        public string DatoAdicional { get; set; }
        public string Direccion { get; set; }
        public string IdProvincia { get; set; }
        public string Localidad { get; set; }
        public string DescripcionProvincia { get; set; }
        public string TipoDomicilio { get; set; }
        public string EstadoClave { get; set; }
        public string IdPersonaRta { get; set; }
        public string RazonSocial { get; set; }
        public string Apellido { get; set; }
        public string Nombres { get; set; }
        public string TipoClave { get; set; }
        /// <summary>
        /// TipoPersona, ImpuestoIVAEXENTO and ImpuestoMONOTRIBUTO are object-typed, so their shape
        /// is whatever the code filling them assigns.
        /// </summary>
        public object TipoPersona { get; set; }
        public string ImpuestoIVA { get; set; }
        public object ImpuestoIVAEXENTO { get; set; }
        public object ImpuestoMONOTRIBUTO { get; set; }
    }

    public class ParamRemove
    {
        public string CuitLogin { get; set; }
        public string Id { get; set; }
    }

    public class ResponseRemoveParsed
    {
        public int StatusCode { get; set; }
        public string ApiMessage { get; set; }
        /// <summary>
        /// ResponseObject is untyped; callers must cast it to whatever they expect.
        /// </summary>
        public object ResponseObject { get; set; }
    }

    public class ResponseRemove
    {
        public object WrappedException { get; set; }
        public object ExceptionBodyText { get; set; }
        public string RawApiResponse { get; set; }
        public ResponseRemoveParsed ParsedResponse { get; set; }
    }

    /// <summary>
    /// Holds a Cookie of this namespace, a viewState string and two untyped values; Afip nests it
    /// together with a cuit string.
    /// </summary>
    public class Af
    {
        /// <summary>
        /// Inside this namespace, Cookie resolves to the Cookie class declared below rather than
        /// System.Net.Cookie. Types of the enclosing namespace take precedence over types imported
        /// by a using directive.
        /// </summary>
        public Cookie cookie { get; set; }
        public string viewState { get; set; }
        public object selectPortalCf { get; set; }
        public object msgResponse1 { get; set; }
    }

    public class Afip
    {
        public Af af { get; set; }
        public string cuit { get; set; }
    }

    /// <summary>
    /// Carries only counts and size limits: no cookie names, values or domains.
    /// </summary>
    public class Cookie
    {
        public int capacity { get; set; }
        public int count { get; set; }
        public int maxCookieSize { get; set; }
        public int perDomainCapacity { get; set; }
    }

    /// <summary>
    /// Lower-case, typed counterpart of ResponseObject. It adds lastKnownStatusCode and
    /// cookiesAsBase64String, and its dates are DateTime rather than string.
    /// </summary>
    public class ResponseObjectRaw
    {
        public string id { get; set; }
        public string cuit { get; set; }
        public Afip afip { get; set; }
        public DateTime creationDate { get; set; }
        public DateTime lastRefresh { get; set; }
        public int refreshCount { get; set; }
        public object requestResults { get; set; }
        public int lastKnownStatusCode { get; set; }
        /// <summary>
        /// Cookies travel here as one Base64 string; turning it back into bytes falls to whoever
        /// reads it.
        /// </summary>
        public string cookiesAsBase64String { get; set; }
    }

    /// <summary>
    /// Lower-case wrapper with an int statusCode, parallel to respSesionAFIPParsed, whose
    /// StatusCode is a string.
    /// </summary>
    public class ApiServicesGetInfoResponseRaw
    {
        public int statusCode { get; set; }
        public string apiMessage { get; set; }
        public ResponseObjectRaw responseObject { get; set; }
    }

    /// <summary>
    /// Every member has an explicit value, so casting to or from int yields exactly these numbers.
    /// Changing a number alters every such conversion. Because 0 is Success, a field of this type
    /// that is never assigned reads as Success.
    /// </summary>
    public enum AfipScrapResultType
    {
        Success = 0,
        IncorrectCredentials = 1,
        InvalidComboCuit = 2,
        Unknown = 3,
        WrongQueryString = 4,
        RegValueNotFound = 5,
        AccessDenied = 6,
        MalformedCuit = 7,
        InvalidCuit = 8,
        InvalidPassword = 9,
        AfipError = 10,
        PasswordChange = 11,
        OutOfSession = 12,
        NullCookieContainer = 13,
        FacturaPermisosSinCumplidoOPostembarque = 14,
        FacturaCerradaConAnterioridad = 15,
        FacturaNoExistente = 16,
        SessionExpired = 17,
        PermisoEmbarqueErrorBuscar = 18,
        PermisoEmbarqueNingunaFactura = 19,
        PermisoEmbarquePermisoCerrado = 20,
        Captcha = 21
    }

    /// <summary>
    /// No explicit values, so APOD is 0, TITU 1 and EXTE 2; reordering the members changes their
    /// integer values.
    /// </summary>
    public enum RolAutoLogin
    {
        APOD,
        TITU,
        EXTE
    }

    /// <summary>
    /// Implicit values run from 0: KIT_MARIA_REGISTRO 0, KIT_MARIA_REG_W10 1, KIT_MARIA_OFIC_W10 2.
    /// </summary>
    public enum ServicioAutoLogin
    {
        KIT_MARIA_REGISTRO,
        KIT_MARIA_REG_W10,
        KIT_MARIA_OFIC_W10
    }
}
