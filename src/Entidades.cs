using System.Collections.Generic;

namespace Alpha.Advanced.Ratificacion.Entidades
{
    /// <summary>
    /// Result of ApiService.CanRatificar. Both lists exist, empty, from the start, so the check can
    /// add the companies and agents the portal offers without creating them first.
    /// </summary>
    public class RespCanRatificar
    {
        public string mensaje { get; set; }
        public List<Empresa> ListaEmpresas { get; set; } = new List<Empresa>();
        public List<agente> ListaAgentes { get; set; } = new List<agente>();
    }

    /// <summary>
    /// Company offered by the portal's company combo, as a code (its CUIT) and display name pair.
    /// </summary>
    public class Empresa
    {
        public Empresa(string codigo, string descripcion)
        {
            Codigo = codigo;
            Descripcion = descripcion;
        }

        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }

    /// <summary>
    /// Agent type offered by the portal's agent combo, as a code and display name pair.
    /// </summary>
    public class agente
    {
        public agente(string codigo, string descripcion)
        {
            Codigo = codigo;
            Descripcion = descripcion;
        }

        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
