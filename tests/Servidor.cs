using System;
using System.IO;
using AppServer;
using AppServerGateway;
using Xunit;

// Mono reads the WCF configuration unsafely when hosts and bindings are first built on several threads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppServerGateway.Tests
{
    /// <summary>
    /// Hosts the stand-in server on a loopback port of the test class's own and connects a
    /// KNmRnoco to it, as the Delphi client does.
    /// </summary>
    public abstract class Servidor : IDisposable
    {
        protected readonly int Puerto;
        protected readonly StringWriter Salida = new StringWriter();
        protected AppServerHost Host;
        protected readonly KNmRnoco Knm = new KNmRnoco();

        protected Servidor(int puerto)
        {
            Puerto = puerto;
            Host = Abrir(puerto, "clave");
            Knm.Set_Appserver("localhost", puerto.ToString());
        }

        protected AppServerHost Abrir(int puerto, string clave)
        {
            var host = new AppServerHost(puerto, "usuario", clave, Salida);
            host.Open();
            return host;
        }

        protected int Ingresar(string clave, out object dataOut, out string txtError)
        {
            return Knm.ProgramLogin(new object[] { "usuario", clave }, out dataOut, out txtError);
        }

        protected void Ingresar()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, Ingresar("clave", out dataOut, out txtError));
        }

        public void Dispose()
        {
            Host.Abort();
        }
    }
}
