using Alpha.Advanced.Ratificacion.Services;
using Xunit;

namespace Alpha.Advanced.Ratificacion.Services.Tests
{
    public class ServicioTests
    {
        [Theory]
        [InlineData(ServicioAutoLogin.KIT_MARIA_REG_W10, "kitmariaregw10", "Kit Maria (Registro)")]
        [InlineData(ServicioAutoLogin.KIT_MARIA_OFIC_W10, "kitmariaoficw10", "Kit Maria (Oficialización)")]
        [InlineData(ServicioAutoLogin.KIT_MARIA_REGISTRO, "cualquiera", "")]
        public void CadaServicioTieneSuCodigoYNombre(ServicioAutoLogin servicio, string codigo, string nombre)
        {
            var api = new ApiService();
            Assert.Equal(codigo, api.GetServicioCodigo(servicio));
            Assert.Equal(nombre, api.GetServicioNombre(servicio));
        }
    }
}
