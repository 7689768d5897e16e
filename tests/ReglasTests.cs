/*
 * Checks, with no server, two rules: the code and display name that ApiService returns for each
 * ServicioAutoLogin value, and how CanRatificarResult.WasSuccessful weighs the company post
 * against the agent post.
 */
using Alpha.Advanced.Ratificacion.Services;
using Xunit;

namespace Alpha.Advanced.Ratificacion.Services.Tests
{
    /// <summary>
    /// The rules that need no server.
    /// </summary>
    public class ReglasTests
    {
        /// <summary>
        /// The third row expects an empty name next to the code "cualquiera" for
        /// KIT_MARIA_REGISTRO.
        /// </summary>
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

        /// <summary>
        /// A failed agent post fails the result only when one is required, as the first two rows
        /// show; a failed company post fails it even when the agent post succeeded.
        /// </summary>
        [Theory]
        [InlineData(true, true, false, false)]
        [InlineData(true, false, false, true)]
        [InlineData(false, false, true, false)]
        public void WasSuccessfulCuentaElAgenteSoloSiSeRequiere(bool empresa, bool requiereAgente, bool agente, bool esperado)
        {
            // Session and app retrieval are held true so only the three varied flags decide
            // WasSuccessful.
            var r = new CanRatificarResult
            {
                FoundSession = true,
                WasAbleToRetrieveApp = true,
                WasAbleToPostComboEmpresa = empresa,
                RequiresPostComboAgente = requiereAgente,
                WasAbleToPostComboAgente = agente
            };
            Assert.Equal(esperado, r.WasSuccessful);
        }
    }
}
