/*
 * Runs one ratification from the command line. It takes six arguments and gets an account token,
 * exiting with 1 if the argument count is wrong or the token comes back as an error text.
 * Otherwise it opens an AFIP session for the login CUIT and asks which companies and agents that
 * CUIT may act for. It then ratifies the declaration with the first agent code offered and closes
 * the session.
 */
using System;
using Alpha.Advanced.Ratificacion.Services;

namespace Alpha.Advanced.Ratificacion.Ejemplo
{
    /// <summary>
    /// The calling program's part: loads the log4net configuration from App.config, then runs the
    /// main flow against the servers that App.config names, printing each result.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();

            if (args.Length != 6)
            {
                Console.WriteLine("usage: example usuario password cuitLogin claveAfip cuitEmpresa despacho");
                return 1;
            }
            string usuario = args[0], password = args[1], cuitLogin = args[2], claveAfip = args[3], cuitEmpresa = args[4], despacho = args[5];

            var api = new ApiService();
            string token = api.ObtenerTokenApiZaltano(usuario, password);
            Console.WriteLine("Token: " + token);
            // A refused login arrives as a text starting with "ERROR: " rather than as an
            // exception, so that prefix is the one failure this program checks before going on.
            if (token.StartsWith("ERROR: "))
                return 1;

            Console.WriteLine("Aduanas: " + api.GetAduanas().Count);
            Console.WriteLine("Sesion AFIP: " + api.IniciarSesionAFIP(token, cuitLogin, claveAfip));
            Console.WriteLine("Nombre: " + api.GetNombreApellidoByCuit(token, cuitLogin));

            var puede = api.CanRatificar(token, cuitLogin, cuitEmpresa);
            Console.WriteLine("CanRatificar: " + puede.mensaje);
            foreach (var empresa in puede.ListaEmpresas)
                Console.WriteLine("  Empresa: " + empresa.Codigo + " " + empresa.Descripcion);
            foreach (var agente in puede.ListaAgentes)
                Console.WriteLine("  Agente: " + agente.Codigo + " " + agente.Descripcion);

            // If the portal offers no agent, an empty code is passed to the ratification.
            string tipoAgente = puede.ListaAgentes.Count > 0 ? puede.ListaAgentes[0].Codigo : "";
            Console.WriteLine("Ratificacion: " + api.RatificarOperacion(token, cuitLogin, cuitEmpresa, despacho, cuitEmpresa, tipoAgente));
            Console.WriteLine("RemoveSession: " + api.RemoveSession(token, cuitLogin));
            return 0;
        }
    }
}
