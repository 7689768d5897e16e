/*
 * Pairs a numeric role code with a description, which ToString returns for display.
 */
namespace Alpha.Advanced.Ratificacion.Services
{
    public class Rol
    {
        public int Codigo { get; set; }
        public string Descripcion { get; set; }

        public override string ToString()
        {
            return Descripcion;
        }
    }
}
