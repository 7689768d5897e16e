using System;
using Alpha.Advanced.Ratificacion.Stubs;
using Xunit;

namespace Alpha.Advanced.Ratificacion.Services.Tests
{
    /// <summary>
    /// Starts the stand-in servers once, in-process, on the address that tests/App.config names.
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        public ServidorSustituto Servidor { get; } = new ServidorSustituto("http://127.0.0.1:5081/");

        public ServidorFixture()
        {
            Servidor.Start();
        }

        public void Dispose()
        {
            Servidor.Stop();
        }
    }

    [CollectionDefinition("servidor")]
    public class ServidorCollection : ICollectionFixture<ServidorFixture>
    {
    }
}
