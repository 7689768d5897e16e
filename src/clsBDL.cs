/*
 * Holds login request and response shapes: two parameter sets, a refresh and access token pair,
 * and a one-message error body.
 */
namespace Alpha.Advanced.Ratificacion.Services
{
    public class paramsLogin
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string cuitDespachante { get; set; }
        public string aduana { get; set; }
    }

    public class paramsLogin2
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Proyecto is an int, so it is 0 when not set.
        /// </summary>
        public int Proyecto { get; set; }
    }

    public class Rtalogin
    {
        public string RefreshToken { get; set; }
        public string AccessToken { get; set; }
    }

    public class errorPost
    {
        public string Message { get; set; }
    }
}
