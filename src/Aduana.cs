/*
 * Pairs a customs code with its description, both kept as strings.
 */
namespace Alpha.Advanced.Ratificacion.Services
{
    public class Aduana
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
